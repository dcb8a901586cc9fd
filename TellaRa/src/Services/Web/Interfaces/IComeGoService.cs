/*
 * Declares the asynchronous operations for child presence: schedules and repeated templates,
 * status reads and bulk status changes, pickup responsibles and suggestions, activity and presence
 * filters, week, daily and distribution overviews, sleep intervals, locations, vacation
 * registrations, opening hours and closed days. Every method returns a Task of
 * AulaServiceResponse<T>, and none takes a CancellationToken. Lookups are keyed either by
 * institution codes as strings or by long ids, passed singly, as a List<long> or as a long[].
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.AddSleepIntervals;
using TellaRa.Models.ComeGo.ChildrenVacation;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Models.ComeGo.UpdateLocation;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.ComeGo.ActivityList;

namespace TellaRa.Services.Web.Interfaces
{
    /// <summary>
    /// Extends ISimpleService, so an implementation must also meet that interface's members.
    /// </summary>
    public interface IComeGoService : ISimpleService
    {
        Task<AulaServiceResponse<GetDayTemplateResultModel>> GetPresenceSchedules(PresenceSchedulesRequestModel parameters);

        Task<AulaServiceResponse<bool>> DeleteRepeatedPresenceTemplate(DeletePresenceTemplateRequestModel parameters);

        Task<AulaServiceResponse<PresenceRegistrationDetailViewModel>> GetPresenceRegistrationDetail(long id);

        Task<AulaServiceResponse<GetAvailableStatusesResultModel>> GetAvailablePresenceStatuses();

        Task<AulaServiceResponse<List<ChildStatusDTO>>> GetChildrensState(List<long> institutionProfileIds);

        /// <summary>
        /// Applies one int status to every institution profile id in the list in a single call. The
        /// status here is a bare int, unlike the request DTO taken by
        /// UpdateStatusByPresenceRegistrationIds.
        /// </summary>
        Task<AulaServiceResponse<bool>> UpdateStatusByInstitutionProfileIds(List<long> institutionProfileIds, int status);

        Task<AulaServiceResponse<bool>> UpdateOneDayPresence(UpdatePresenceDayRequestModel parameters);

        /// <summary>
        /// Configuration comes either for one institution by code or, in the next method, as a list
        /// of child-level models for an array of child ids.
        /// </summary>
        Task<AulaServiceResponse<PresenceConfigurationResultModel>> GetPresenceConfiguration(string institutionCode);

        Task<AulaServiceResponse<List<PresenceConfigurationChildResultModel>>> GetPresenceConfigurationByChildrenIds(long[] childIds);

        /// <summary>
        /// Pickup suggestions are read for one student id, while pickup responsibles are read for a
        /// list of ids.
        /// </summary>
        Task<AulaServiceResponse<List<ComeGoExitWithSuggestionModel>>> GetSuggestionsForPickUp(long uniStudentId);

        Task<AulaServiceResponse<bool>> UpdateSuggestionsForPickup(ComeGoExitWithSuggestionRequestModel request);

        Task<AulaServiceResponse<List<GetPickupResponsibleChildResultModel>>> GetPickupResponsibles(List<long> uniStudentIds);

        Task<AulaServiceResponse<bool>> DeletePickupResponsible(DeletePickupResponsibleRequestModel request);

        Task<AulaServiceResponse<ActivityListResultModel>> GetActivityList(ActivityListRequestModel request);

        Task<AulaServiceResponse<ActivityFilterResultModel[]>> GetActivityFilter();

        Task<AulaServiceResponse<ChildGoHomeWithResultModel[]>> GetChildGoHomeWith(long institutionProfileId);

        Task<AulaServiceResponse<List<InstitutionWithPresenceStatesResponseDto>>> GetInstitutionWithPresenceStates();

        Task<AulaServiceResponse<bool>> UpdateStatusByPresenceRegistrationIds(BulkUpdatePresenceStatusRequestDto request);

        /// <summary>
        /// GetPresenceFilter returns VacationFilterResultModel items, while GetPresenceFilters
        /// takes a request DTO and returns PresenceFilterResultModel items. Because the names are
        /// close, check the return type before choosing one.
        /// </summary>
        Task<AulaServiceResponse<VacationFilterResultModel[]>> GetPresenceFilter();

        Task<AulaServiceResponse<PresenceFilterResultModel[]>> GetPresenceFilters(PresenceFiltersRequestDto request);

        Task<AulaServiceResponse<GetPresenceOverviewDto>> GetPresenceWeekOverview(ComeGoGetWeekOverviewRequestDto weekOverviewRequestDto);
        Task<AulaServiceResponse<GetVacationRegistrationOverviewDto>> GetVacationRegistrationOverview(ComeGoGetVacationRegistrationOverviewRequestDto vacationRequestOverviewRequestDto);

        Task<AulaServiceResponse<ChildrenVacationResultModel>> GetChildrenVacation(ChildrenVacationRequestModel request);

        Task<AulaServiceResponse<VacationRegistrationResponseForGuardianDto>> GetExistingVacationRegistrationResponse(long vacationRegistrationResponseId);

        Task<AulaServiceResponse<List<ParentsDailyOverviewResultModel>>> GetDailyOverview(List<long> childIds);

        Task<AulaServiceResponse<ComeGoLocationResultModel[]>> GetAvailableLocations(long[] childIds);

        Task<AulaServiceResponse<PresenceRegistrationResultModel[]>> GetPresenceRegistrationsByIds(long[] registrationIds);

        /// <summary>
        /// Returns a long array, the same element type that DeleteSleepIntervals takes.
        /// </summary>
        Task<AulaServiceResponse<long[]>> AddSleepIntervals(AddSleepIntervalsRequestModel requestModel);

        Task<AulaServiceResponse<bool>> DeleteSleepIntervals(long[] ids);

        Task<AulaServiceResponse<bool>> UpdateLocation(UpdateLocationRequestModel requestModel);

        /// <summary>
        /// The method name is singular but the request type UpdateSleepIntervals is plural; go by
        /// the type.
        /// </summary>
        Task<AulaServiceResponse<bool>> UpdateSleepInterval(UpdateSleepIntervals requestModel);

        Task<AulaServiceResponse<PresenceChildrenDistributionDto>> GetPresenceChildrenDistribution(PresenceChildrenDistributionRequestDto requestDto);

        Task<AulaServiceResponse<PresenceRegistrationResultModel[]>> GetPresenceRegistrations(PresenceRegistrationTodayRequestModel presenceRegistrationRequestModel);

        Task<AulaServiceResponse<EmployeeWeekOverviewPresenceDto>> GetTemplateForDate(PresenceRegistrationRequestModel presenceRegistrationTodayRequestModel);

        /// <summary>
        /// Uses the same VacationEntryDto type as ICalendarService.AddVacation.
        /// </summary>
        Task<AulaServiceResponse<bool>> AddVacation(VacationEntryDto vacationEntry);

        Task<AulaServiceResponse<List<VacationAnnouncementsByChildrenDto>>> GetVacationAnnouncementsByChildren(long[] childIds);
        Task<AulaServiceResponse<List<VacationRegistrationsByChildrenDto>>> GetVacationRegistrationsByChildren(long[] childIds);

        /// <summary>
        /// The by-codes variant wraps the institution codes in a request model; the specific,
        /// general and closed-day lookups take a string array directly.
        /// </summary>
        Task<AulaServiceResponse<GetOpeningHoursByInstitutionCodesDto>> GetOpeningHoursByInstitutionCodes(GetOpeningHoursByByInstitutionCodesRequestModel requestModel);

        Task<AulaServiceResponse<GetSpecificOpeningHourOverviewDto>> GetSpecificOpeningHourOverview(string[] institutionCode);
        Task<AulaServiceResponse<GetGeneralOpeningHoursDto>> GetGeneralOpeningHours(string[] institutionCodes);
        Task<AulaServiceResponse<GetClosedDaysDTO>> GetClosedDays(string[] institutionCodes);

        Task<AulaServiceResponse<bool>> UpdatePresenceRegistration(UpdatePresenceRegistrationRequest request);

        /// <summary>
        /// Returns a single DateTimePeriodDto, not a list of the overlapping templates.
        /// </summary>
        Task<AulaServiceResponse<DateTimePeriodDto>> GetOverlappingPresenceTemplates(GetOverlappingPresenceTemplatesRequest request);
    }
}
