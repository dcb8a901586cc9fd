/*
 * Pairs an institution code with the list of that day's presence schedules.
 */
using System.Collections.Generic;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class TodaysPresenceRegistrationsViewModel
    {
        public string InstitutionCode { get; set; }
        public List<PresenceDaySchedule> PresenceRegistrations { get; set; }
    }
}
