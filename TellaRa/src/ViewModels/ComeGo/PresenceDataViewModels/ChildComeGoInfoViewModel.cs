/*
 * A plain data holder with no logic that pairs a list of per-day presence schedules with a come-go
 * institution profile.
 */
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using TellaRa.Models.ProfileModels.StubbedUsers;
using System.Collections.Generic;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

public class ChildComeGoInfoViewModel
{
    public List<PresenceDaySchedule>    DayTemplates    { get; set; }
    public ComeGoInstitutionProfile     InstitutionProfile { get; set; }
}
