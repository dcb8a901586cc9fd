/*
 * Declares the asynchronous presence operations. Reads cover schedules, registrations, statuses,
 * configuration, pickup responsibles, activity lists, locations, vacation data and daily
 * overviews. Writes update or delete templates, sleep intervals, pickup suggestions, locations and
 * statuses. Every member returns a Task that callers must await. Many writes report success as a
 * bool. Several reads return nullable results, so callers must handle null as well as empty lists.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.AddSleepIntervals;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.ComeGo.UpdateLocation;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

namespace TellaRa.Interfaces;

public interface IComeGoServiceManager
{
    Task<List<ChildComeGoInfoViewModel>> GetPresenceSchedules(PresenceSchedulesRequestModel requestModel);
    Task<bool> DeleteRepeatedTemplate(DeletePresenceTemplateRequestModel request);
    Task<PresenceRegistrationDetailViewModel> GetPresenceRegistrationDetails(long instProfileId);
    Task<List<AvailablePresenceStatusViewModel>> AvailablePresenceStatuses();
    Task<List<ChildStatus>> GetChildrenState();
    /// <summary>
    /// Applies a single status, passed as a plain int, to every listed institution profile id.
    /// </summary>
    Task<bool> UpdateStatusByInstitutionProfileIds(List<long> institutionProfileIds, int status);
    Task<bool> UpdateOneDayPresence(UpdatePresenceDayRequestModel requestModel);
    /// <summary>
    /// The result type is nullable, so callers must handle a missing configuration for the given
    /// institution code.
    /// </summary>
    Task<PresenceConfigurationResultModel?> GetPresenceConfiguration(string institutionCode);
    Task<List<PresenceConfigurationChildResultModel>> GetPresenceConfigurationByChildrenIds(long[] childrenIds);
    /// <summary>
    /// Two overloads take either one child institution profile id or an array of them; showToast
    /// defaults to false in both.
    /// </summary>
    Task<bool> UpdateSuggestionsForPickUp(string name, long childInstProfileId, bool showToast = false);
    Task<bool> UpdateSuggestionsForPickUp(string name, long[] childInstProfileIds, bool showToast = false);
    Task<List<GetPickupResponsibleChildResultModel>> GetPickupResponsibles(List<long> uniStudentIds);
    Task<bool> DeletePickupResponsible(DeletePickupResponsibleRequestModel request);
    Task<ActivityListResultModel?> GetActivityList(ActivityListRequestModel request);
    Task<List<InstitutionWithPresenceStatesResultViewModel>?> GetInstitutionWithPresenceStates();
    Task<ActivityFilterResultModel[]?> GetActivityFilter();
    Task<bool> UpdateStatusByPresenceRegistrationIds(BulkUpdatePresenceStatusRequestDto request);
    Task<ComeGoLocationResultModel[]?> GetAvailableLocations(long[] childIds);
    Task<PresenceRegistrationResultModel[]> GetPresenceRegistrationsByIds(long[] registrationIds);
    /// <summary>
    /// Sends the new sleep intervals and gets back an array of long values.
    /// </summary>
    Task<long[]> AddSleepIntervals(AddSleepIntervalsRequestModel requestModel);
    Task<bool> DeleteSleepIntervals(long[] ids);
    Task<PresenceRegistrationResultModel[]> GetPresenceRegistrations(PresenceRegistrationTodayRequestModel presenceRegistrationRequestModel);
    Task<bool> UpdateLocation(UpdateLocationRequestModel requestModel);
    Task<bool> UpdateSleepInterval(UpdateSleepIntervals requestModel);
    Task<List<VacationAnnouncementsByChildrenDto>> GetVacationAnnouncementsByChildren(long[] childIds);
    Task<List<VacationRegistrationsByChildrenDto>> GetVacationRegistrationsByChildren(long[] childIds);
    Task<bool> UpdatePresenceRegistration(Models.ComeGo.ActivityList.UpdatePresenceRegistrationRequest request);
    Task<DateTimePeriodDto> GetOverlappingPresenceTemplates(GetOverlappingPresenceTemplatesRequest request);
    Task<List<ParentsDailyOverviewResultModel>> GetDailyOverviewAndChildIds(List<long> childIds);
    Task<ChildGoHomeWithResultModel[]> GetChildGoHomeWith(long instProfileId);
}
