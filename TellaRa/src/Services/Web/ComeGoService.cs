/*
 * Each method awaits exactly one SimpleService call (Get, Post<T> or SimplePost) and returns the
 * AulaServiceResponse unchanged, so success and failure are for the caller to inspect. The class
 * keeps no fields, so calls may come in any order and share nothing. Parameters are either request
 * models or anonymous objects whose member names become the parameter names. A few URLs, such as
 * the presence filter, back more than one method, each reading a different response type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.AddSleepIntervals;
using TellaRa.Models.ComeGo.ChildrenVacation;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.ComeGo.UpdateLocation;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// Thin client over the presence endpoints: each method sends one request to one URL. Reads are
    /// GET requests with the parameters as query, changes are POST requests with a JSON body.
    /// </summary>
    public class ComeGoService : SimpleService, IComeGoService
    {
        public async Task<AulaServiceResponse<GetDayTemplateResultModel>> GetPresenceSchedules(PresenceSchedulesRequestModel parameters)
        {
            return await Get<GetDayTemplateResultModel>(Urls.GET_PRESENCE_TEMPLATES, parameters);
        }

        public async Task<AulaServiceResponse<bool>> DeleteRepeatedPresenceTemplate(DeletePresenceTemplateRequestModel parameters)
        {
            // A deletion goes out as a POST through SimplePost, with the model as the body and
            // only a bool result.
            return await SimplePost(Urls.DELETE_REPEATED_PRESENCE_TEMPLATE, parameters);
        }

        public async Task<AulaServiceResponse<PresenceRegistrationDetailViewModel>> GetPresenceRegistrationDetail(long id)
        {
            // The anonymous object carries the single value under the name id.
            return await Get<PresenceRegistrationDetailViewModel>(Urls.GET_PRESENCE_DETAIL, new { id });
        }

        public async Task<AulaServiceResponse<GetAvailableStatusesResultModel>> GetAvailablePresenceStatuses()
        {
            return await Get<GetAvailableStatusesResultModel>(Urls.GET_AVAILABLE_STATUSES);
        }

        public async Task<AulaServiceResponse<List<ChildStatusDTO>>> GetChildrensState(List<long> institutionProfileIds)
        {
            // Nothing here checks the list for null or empty; it goes to Get as given, under
            // institutionProfileIds.
            return await Get<List<ChildStatusDTO>>(Urls.GET_PRESENCE_STATES, new { institutionProfileIds });
        }

        public async Task<AulaServiceResponse<bool>> UpdateStatusByInstitutionProfileIds(List<long> institutionProfileIds, int status)
        {
            // Both values go in one body, so the single status is sent once for every id in the
            // list.
            return await SimplePost(Urls.UPDATE_STATUS_BY_PROFILE_ID, new { institutionProfileIds, status });
        }

        public async Task<AulaServiceResponse<bool>> UpdateOneDayPresence(UpdatePresenceDayRequestModel parameters)
        {
            return await SimplePost(Urls.UPDATE_PRESENCE_TEMPLATES, parameters);
        }

        public async Task<AulaServiceResponse<PresenceConfigurationResultModel>> GetPresenceConfiguration(string institutionCode)
        {
#pragma warning disable CS0618 // the interface keeps the single-institution call
            // CS0618 is the C# warning for using a member marked Obsolete. It is switched off only
            // around this request, so other uses still warn. GetPresenceConfigurationByChildrenIds
            // below asks by child ids instead of one institution code.
            return await Get<PresenceConfigurationResultModel>(Urls.GET_PRESENCE_CONFIGURATION, new { institutionCode });
#pragma warning restore CS0618
        }

        public async Task<AulaServiceResponse<List<PresenceConfigurationChildResultModel>>> GetPresenceConfigurationByChildrenIds(long[] childIds)
        {
            // All child ids go as one array under childIds, so one request covers several
            // children, and the answer is read as a list of child configurations.
            return await Get<List<PresenceConfigurationChildResultModel>>(Urls.GET_PRESENCE_CONFIGURATION_BY_CHILD_IDS, new { childIds });
        }

        public async Task<AulaServiceResponse<List<ComeGoExitWithSuggestionModel>>> GetSuggestionsForPickUp(long uniStudentId)
        {
            return await Get<List<ComeGoExitWithSuggestionModel>>(Urls.GET_SUGGESTIONS_PICK_UP, new { uniStudentId });
        }

        public async Task<AulaServiceResponse<bool>> UpdateSuggestionsForPickup(ComeGoExitWithSuggestionRequestModel request)
        {
            // Post<bool> reads a bool from the response, as DeletePickupResponsible and
            // UpdateSleepInterval also do. Most other changes go through SimplePost, which
            // likewise yields AulaServiceResponse<bool>.
            return await Post<bool>(Urls.UPDATE_SUGGESTIONS_PICK_UP, request);
        }

        public async Task<AulaServiceResponse<List<GetPickupResponsibleChildResultModel>>> GetPickupResponsibles(List<long> uniStudentIds)
        {
            // The ids go in one request under uniStudentIds, and the pickup responsibles come back
            // as one list.
            return await Get<List<GetPickupResponsibleChildResultModel>>(Urls.GET_PICK_UP_RESPONSIBLES, new { uniStudentIds });
        }

        public async Task<AulaServiceResponse<bool>> DeletePickupResponsible(DeletePickupResponsibleRequestModel request)
        {
            return await Post<bool>(Urls.DELETE_PICKUP_RESPONSIBLE, request);
        }

        public async Task<AulaServiceResponse<ActivityListResultModel>> GetActivityList(ActivityListRequestModel request)
        {
            // ToApiObject turns the model into the parameter object before Get sees it. A null
            // request throws a NullReferenceException here, before any request is sent.
            return await Get<ActivityListResultModel>(Urls.GET_ACTIVITY_LIST, request.ToApiObject());
        }

        public async Task<AulaServiceResponse<ActivityFilterResultModel[]>> GetActivityFilter()
        {
            // GET_PRESENCE_FILTER also serves GetPresenceFilter and GetPresenceFilters. Here it is
            // sent without parameters and read as activity filters, so a change to that URL
            // constant reaches all three.
            return await Get<ActivityFilterResultModel[]>(Urls.GET_PRESENCE_FILTER);
        }

        public async Task<AulaServiceResponse<ChildGoHomeWithResultModel[]>> GetChildGoHomeWith(long institutionProfileId)
        {
            return await Get<ChildGoHomeWithResultModel[]>(Urls.GET_CHILD_GO_HOME_WITH, new { institutionProfileId });
        }

        /// <summary>
        /// The statuses staff may set in each institution come from the activity list's edit
        /// options.
        /// </summary>
        public async Task<AulaServiceResponse<List<InstitutionWithPresenceStatesResponseDto>>> GetInstitutionWithPresenceStates()
        {
            return await Get<List<InstitutionWithPresenceStatesResponseDto>>(Urls.GET_ACTIVITY_LIST_EDIT_OPTIONS);
        }

        public async Task<AulaServiceResponse<bool>> UpdateStatusByPresenceRegistrationIds(BulkUpdatePresenceStatusRequestDto request)
        {
            // The whole DTO is the body, so one call carries the bulk status update.
            return await SimplePost(Urls.UPDATE_STATUSES_BY_PRESENCE_REGISTRATION_IDS, request);
        }

        public async Task<AulaServiceResponse<VacationFilterResultModel[]>> GetPresenceFilter()
        {
            // Same URL as GetActivityFilter with no parameters, but the response is read as
            // vacation filters.
            return await Get<VacationFilterResultModel[]>(Urls.GET_PRESENCE_FILTER);
        }

        public async Task<AulaServiceResponse<PresenceFilterResultModel[]>> GetPresenceFilters(PresenceFiltersRequestDto request)
        {
            // Same URL again, this time with the request DTO as parameters and the result read as
            // presence filters.
            return await Get<PresenceFilterResultModel[]>(Urls.GET_PRESENCE_FILTER, request);
        }

        public async Task<AulaServiceResponse<GetPresenceOverviewDto>> GetPresenceWeekOverview(ComeGoGetWeekOverviewRequestDto weekOverviewRequestDto)
        {
            return await Get<GetPresenceOverviewDto>(Urls.GET_WEEK_OVERVIEW, weekOverviewRequestDto);
        }

        public async Task<AulaServiceResponse<GetVacationRegistrationOverviewDto>> GetVacationRegistrationOverview(ComeGoGetVacationRegistrationOverviewRequestDto vacationRequestOverviewRequestDto)
        {
            return await Get<GetVacationRegistrationOverviewDto>(Urls.GET_VACATION_REGISTRATION_OVERVIEW, vacationRequestOverviewRequestDto);
        }

        public async Task<AulaServiceResponse<ChildrenVacationResultModel>> GetChildrenVacation(ChildrenVacationRequestModel request)
        {
            return await Get<ChildrenVacationResultModel>(Urls.GET_CHILDREN_VACATION_LIST, request);
        }

        public async Task<AulaServiceResponse<VacationRegistrationResponseForGuardianDto>> GetExistingVacationRegistrationResponse(long vacationRegistrationResponseId)
        {
            return await Get<VacationRegistrationResponseForGuardianDto>(Urls.GET_EXISTING_VACATION_REGISTRATION_RESPONSE, new { vacationRegistrationResponseId });
        }

        public async Task<AulaServiceResponse<List<ParentsDailyOverviewResultModel>>> GetDailyOverview(List<long> childIds)
        {
            // childIds is a List here, while the neighbouring location and vacation calls take
            // long[]; either is sent under the name childIds.
            return await Get<List<ParentsDailyOverviewResultModel>>(Urls.GET_DAILY_OVERVIEW, new { childIds });
        }

        public async Task<AulaServiceResponse<ComeGoLocationResultModel[]>> GetAvailableLocations(long[] childIds)
        {
            return await Get<ComeGoLocationResultModel[]>(Urls.GET_AVAILABLE_LOCATIONS, new { childIds });
        }

        public async Task<AulaServiceResponse<PresenceRegistrationResultModel[]>> GetPresenceRegistrationsByIds(long[] registrationIds)
        {
            // The method's registrationIds are sent under the name ids, not under the parameter's
            // own name.
            return await Get<PresenceRegistrationResultModel[]>(Urls.GET_PRESENCE_REGISTRATION_BY_IDS, new { ids = registrationIds });
        }

        public async Task<AulaServiceResponse<long[]>> AddSleepIntervals(AddSleepIntervalsRequestModel requestModel)
        {
            // Post<long[]> reads the response as an array of longs instead of a bool.
            return await Post<long[]>(Urls.ADD_SLEEP_INTERVALS, requestModel);
        }

        public async Task<AulaServiceResponse<bool>> DeleteSleepIntervals(long[] ids)
        {
            // This deletion also goes out as a POST, with the ids under the name ids.
            return await SimplePost(Urls.DELETE_SLEEP_INTERVALS, new { ids });
        }

        public async Task<AulaServiceResponse<bool>> UpdateLocation(UpdateLocationRequestModel requestModel)
        {
            return await SimplePost(Urls.UPDATE_LOCATION, requestModel);
        }

        public async Task<AulaServiceResponse<bool>> UpdateSleepInterval(UpdateSleepIntervals requestModel)
        {
            // Unlike UpdateLocation just above, this change uses Post<bool> rather than
            // SimplePost.
            return await Post<bool>(Urls.UPDATE_SLEEP_INTERVALS, requestModel);
        }

        public async Task<AulaServiceResponse<PresenceChildrenDistributionDto>> GetPresenceChildrenDistribution(PresenceChildrenDistributionRequestDto requestDto)
        {
            return await Get<PresenceChildrenDistributionDto>(Urls.GET_NUMBER_CHILDREN_PRESENCE, requestDto);
        }

        public async Task<AulaServiceResponse<PresenceRegistrationResultModel[]>> GetPresenceRegistrations(PresenceRegistrationTodayRequestModel presenceRegistrationRequestModel)
        {
            // This method takes the model named for today and sends it to
            // GET_PRESENCE_REGISTRATIONS. GetTemplateForDate below pairs the other model with the
            // for-today URL, so keep the two pairings apart when changing either.
            return await Get<PresenceRegistrationResultModel[]>(Urls.GET_PRESENCE_REGISTRATIONS, presenceRegistrationRequestModel);
        }

        public async Task<AulaServiceResponse<EmployeeWeekOverviewPresenceDto>> GetTemplateForDate(PresenceRegistrationRequestModel presenceRegistrationTodayRequestModel)
        {
            return await Get<EmployeeWeekOverviewPresenceDto>(Urls.GET_PRESENCE_REGISTRATION_FOR_TODAY, presenceRegistrationTodayRequestModel);
        }

        public async Task<AulaServiceResponse<bool>> AddVacation(VacationEntryDto vacationEntry)
        {
            // The vacation entry is the whole body, and only a bool result comes back.
            return await SimplePost(Urls.ADD_VACATION, vacationEntry);
        }

        public async Task<AulaServiceResponse<List<VacationAnnouncementsByChildrenDto>>> GetVacationAnnouncementsByChildren(long[] childIds)
        {
            // This call and the registrations call below take the same childIds array under the
            // same name, but they hit separate URLs and read separate DTO lists.
            return await Get<List<VacationAnnouncementsByChildrenDto>>(Urls.GET_VACATION_ANNOUNCEMENTS_BY_CHILDREN, new { childIds });
        }

        public async Task<AulaServiceResponse<List<VacationRegistrationsByChildrenDto>>> GetVacationRegistrationsByChildren(long[] childIds)
        {
            return await Get<List<VacationRegistrationsByChildrenDto>>(Urls.GET_VACATION_REGISTRATIONS_BY_CHILDREN, new { childIds });
        }

        public async Task<AulaServiceResponse<GetOpeningHoursByInstitutionCodesDto>> GetOpeningHoursByInstitutionCodes(GetOpeningHoursByByInstitutionCodesRequestModel requestModel)
        {
            // The request model is passed whole; the two calls below instead build their
            // parameters from plain code arrays.
            return await Get<GetOpeningHoursByInstitutionCodesDto>(Urls.GET_OPENING_HOURS_BY_INSTITUTION_CODES, requestModel);
        }

        public async Task<AulaServiceResponse<GetSpecificOpeningHourOverviewDto>> GetSpecificOpeningHourOverview(string[] institutionCode)
        {
            // The parameter is named institutionCode but holds an array, which is sent under
            // institutionCodes like the two calls after it.
            return await Get<GetSpecificOpeningHourOverviewDto>(Urls.GET_SPECIFIC_OPENING_HOUR_OVERVIEW, new { institutionCodes = institutionCode });
        }

        public async Task<AulaServiceResponse<GetGeneralOpeningHoursDto>> GetGeneralOpeningHours(string[] institutionCodes)
        {
            return await Get<GetGeneralOpeningHoursDto>(Urls.GET_GENERAL_OPENING_HOURS, new { institutionCodes });
        }

        public async Task<AulaServiceResponse<GetClosedDaysDTO>> GetClosedDays(string[] institutionCodes)
        {
            // Closed days go through their own overview URL, with the same institutionCodes
            // parameter as general opening hours.
            return await Get<GetClosedDaysDTO>(Urls.GET_CLOSED_DAYS_OVERVIEW, new { institutionCodes });
        }

        public async Task<AulaServiceResponse<bool>> UpdatePresenceRegistration(UpdatePresenceRegistrationRequest request)
        {
            // The update request is the body, and only a bool result comes back.
            return await SimplePost(Urls.UPDATE_PRESENCE_REGISTRATION, request);
        }

        public async Task<AulaServiceResponse<DateTimePeriodDto>> GetOverlappingPresenceTemplates(GetOverlappingPresenceTemplatesRequest request)
        {
            // The overlapping presence templates come back as one DateTimePeriodDto, not a list.
            return await Get<DateTimePeriodDto>(Urls.GET_OVERLAPPING_PRESENCE_TEMPLATES, request);
        }
    }
}
