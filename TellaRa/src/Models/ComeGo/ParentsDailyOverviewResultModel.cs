/*
 * Carries one institution profile's presence entry for a parent's daily overview, exposed through
 * IPresenceDto. It holds the profile, main group, status, sleep intervals, optional check-in and
 * check-out times and location. The later flags say whether the entry and exit times are defaults
 * and whether planned times fall outside opening hours.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;

namespace TellaRa.Models.ComeGo
{
	public class ParentsDailyOverviewResultModel : IPresenceDto
    {

        public ParentDailyOverviewInstitutionProfileDto InstitutionProfile { get; set; }
        public MainGroup MainGroup { get; set; }
        public PresenceStatusEnum Status { get; set; }
        public List<SleepIntervalsViewModel> SleepIntervals { get; set; }
        public DateTime? CheckInTime { get; set; }
        public DateTime? CheckOutTime { get; set; }
        public PresenceLocationDto Location { get; set; }

        //ComeGo2.0
        public bool IsDefaultEntryTime { get; set; }
        public bool IsDefaultExitTime { get; set; }
        public bool IsPlannedTimesOutsideOpeningHours { get; set; }
    }
}
