/*
 * Wraps the calendar endpoints of the web API. Each method passes one constant from Urls and a
 * request object to the Get, Post or SimplePost helpers inherited from SimpleService, and returns
 * their AulaServiceResponse unchanged. Reads go through Get. Creations that yield a new id go
 * through Post typed to IdWrapperResultModel. Updates, responses and deletions go through
 * SimplePost, whose result is an AulaServiceResponse of bool. Many methods build anonymous objects
 * whose property names are taken from the argument names, so renaming such an argument renames the
 * property sent. The class declares no fields, so its calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.Calendar;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.Calendar.CreateEvent.Lesson;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Calendar.CreateEvent.Resources;
using TellaRa.Models.Calendar.CreateEvent.SimpleEvent;
using TellaRa.Models.Calendar.CreateEvent.TimeslotEvent;
using TellaRa.Models.Calendar.DailyAggregatedEvents;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Calendar.RespondEvent;
using TellaRa.Models.Web;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Services.WebUtils;
using Newtonsoft.Json.Linq;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.DTOs.Calendar.Vacation;

namespace TellaRa.Services.Web
{
    public class CalendarService : SimpleService, Interfaces.ICalendarService
    {
        /// <summary>
        /// Takes the same GetEventsParameters type that GetEvents posts, but reads it through Get
        /// from the daily aggregated URL. The token is handed on as the fourth argument.
        /// </summary>
        public async Task<AulaServiceResponse<List<DailyAggregatedEventsResultModel>>> GetDailyAggregatedEvents(GetEventsParameters request, CancellationToken ctoken = default)
        {
            return await Get<List<DailyAggregatedEventsResultModel>>(Urls.GET_DAILY_AGGREGATED_EVENT, request, null, ctoken);
        }

        /// <summary>
        /// Reads into the same DailyAggregatedEventsResultModel list as GetDailyAggregatedEvents,
        /// although the request type and URL differ.
        /// </summary>
        public async Task<AulaServiceResponse<List<DailyAggregatedEventsResultModel>>> GetDailyGroupEventCount(DailyGroupEventCountRequestModel request, CancellationToken ctoken = default)
        {
            return await Get<List<DailyAggregatedEventsResultModel>>(Urls.GET_DAILY_GROUP_EVENT_COUNT, request, null, ctoken);
        }

        /// <summary>
        /// Goes through SimplePost, so the caller learns only whether the call succeeded;
        /// GetDelegatedContext reads from a separate URL constant.
        /// </summary>
        public Task<AulaServiceResponse<bool>> SetDelegatedContext(SetDelegatedContextRequestModel request, CancellationToken ctoken = default)
        {
            return SimplePost(Urls.SET_DELEGATED_CONTEXT, request, ctoken);
        }

        public Task<AulaServiceResponse<DelegatedContextResultModel>> GetDelegatedContext(CancellationToken ctoken = default)
        {
            return Get<DelegatedContextResultModel>(Urls.GET_DELEGATED_CONTEXT, null, null, ctoken);
        }

        /// <summary>
        /// Every creation uses Post typed to IdWrapperResultModel so the caller receives the id
        /// wrapper of the new item. The matching Update methods below reuse the same request types
        /// but go through SimplePost and return only a bool.
        /// </summary>
        public Task<AulaServiceResponse<IdWrapperResultModel>> CreateSimpleEvent(CreateSimpleEventRequest request, CancellationToken ctoken = default)
        {
            return Post<IdWrapperResultModel>(Urls.CREATE_SIMPLE_EVENT, request, null, ctoken);
        }

        /// <summary>
        /// Vacation registration requests differ from events: both create and update return an
        /// IdWrapperResultModel instead of a bool.
        /// </summary>
        public Task<AulaServiceResponse<IdWrapperResultModel>> CreateVacationRegistrationRequest(CreateVacationRegistrationRequest request, CancellationToken ctoken = default)
        {
            return Post<IdWrapperResultModel>(Urls.CREATE_VACATION_REGISTRATION, request, null, ctoken);
        }

        public Task<AulaServiceResponse<IdWrapperResultModel>> UpdateVacationRegistrationRequest(UpdateVacationRegistrationRequest request, CancellationToken ctoken = default)
        {
            return Post<IdWrapperResultModel>(Urls.UPDATE_VACATION_REQUEST, request, null, ctoken);
        }

        public Task<AulaServiceResponse<IdWrapperResultModel>> CreateRepeatingEvent(CreateRepeatingEventRequest request, CancellationToken ctoken = default)
        {
            return Post<IdWrapperResultModel>(Urls.CREATE_REPEATING_EVENT, request, null, ctoken);
        }

        public Task<AulaServiceResponse<IdWrapperResultModel>> CreateTimeslotEvent(CreateTimeslotEventRequest request, CancellationToken ctoken = default)
        {
            return Post<IdWrapperResultModel>(Urls.CREATE_TIMESLOT_EVENT, request, null, ctoken);
        }

        /// <summary>
        /// Takes the same CreateSimpleEventRequest type as CreateSimpleEvent; only the URL constant
        /// and the result type differ.
        /// </summary>
        public Task<AulaServiceResponse<bool>> UpdateSimpleEvent(CreateSimpleEventRequest request, CancellationToken ctoken = default)
        {
            return SimplePost(Urls.UPDATE_SIMPLE_EVENT, request, ctoken);
        }

        public Task<AulaServiceResponse<bool>> UpdateRepeatingEvent(CreateRepeatingEventRequest request, CancellationToken ctoken = default)
        {
            return SimplePost(Urls.UPDATE_REPEATING_EVENT, request, ctoken);
        }

        public Task<AulaServiceResponse<bool>> UpdateTimeslotEvent(CreateTimeslotEventRequest request, CancellationToken ctoken = default)
        {
            return SimplePost(Urls.UPDATE_TIMESLOT_EVENT, request, ctoken);
        }


        /// <summary>
        /// This method and many below take no CancellationToken and pass none to the helper, so
        /// their requests cannot be cancelled by the caller.
        /// </summary>
        public async Task<AulaServiceResponse<bool>> UpdateLessonEvent(UpdateLessonRequest request)
        {
            return await SimplePost(Urls.UPDATE_LESSON_EVENT, request);
        }

        public async Task<AulaServiceResponse<bool>> RespondSimpleEvent(RespondSimpleEventRequest request)
        {
            return await SimplePost(Urls.RESPOND_SIMPLE_EVENT, request);
        }

        public async Task<AulaServiceResponse<bool>> RespondTimeslotEvent(RespondTimeslotEventRequest request)
        {
            return await SimplePost(Urls.RESPOND_TIMESLOT_EVENT, request);
        }
        
        /// <summary>
        /// Reuses RespondTimeslotEventRequest, the request type of RespondTimeslotEvent, and
        /// differs from it only in the URL constant.
        /// </summary>
        public async Task<AulaServiceResponse<bool>> EditTimeslotEvent(RespondTimeslotEventRequest request)
        {
            return await SimplePost(Urls.EDIT_TIMESLOT_EVENT, request);
        }

        public async Task<AulaServiceResponse<bool>> BlockTimeSlot(BlockTimeSlotRequest request)
        {
            return await SimplePost(Urls.BLOCK_TIMES_SLOT, request);
        }

        public async Task<AulaServiceResponse<bool>> DeleteTimeSlot(DeleteTimeslotRequest request)
        {
            return await SimplePost(Urls.DELETE_TIMES_SLOT, request);
        }

        public async Task<AulaServiceResponse<GetEventTypesByPortalRoleResultModel>> GetEventTypesForCalendarFeed(Enums.PortalRole portalRole)
        {
            // The role goes into an anonymous object so it is carried under the property name
            // portalRole.
            var parameters = new { portalRole };

            return await Get<GetEventTypesByPortalRoleResultModel>(Urls.GET_EVENT_TYPE_FOR_PORTAL_ROLE, parameters);
        }

        public Task<AulaServiceResponse<List<CreateEventLocationResource>>> SearchResources(SearchResourceParameters resourceParameters, CancellationToken ctoken)
        {
            // The search parameters are converted with ToApiObject before sending, while
            // GetCalendarResources passes its parameters object as it is.
            return Get<List<CreateEventLocationResource>>(Urls.SEARCH_RESOURCES, resourceParameters.ToApiObject(), null, ctoken);
        }

        public Task<AulaServiceResponse<List<CreateEventLocationResource>>> GetCalendarResources(GetCalendarResourcesParameters parameters, CancellationToken ctoken)
        {
            return Get<List<CreateEventLocationResource>>(Urls.GET_AVAILABLE_RESOURCES, parameters, null, ctoken);
        }

        /// <summary>The available resources of GetCalendarResources, read as the view models the manager hands on.</summary>
        public Task<AulaServiceResponse<List<ViewModels.Calendar.Resource.ResourceViewModel>>> GetGroupLocations(GetCalendarResourcesParameters parameters, CancellationToken ctoken)
        {
            return Get<List<ViewModels.Calendar.Resource.ResourceViewModel>>(Urls.GET_AVAILABLE_RESOURCES, parameters, null, ctoken);
        }

        /// <summary>The resource search of SearchResources, read as the view models the manager hands on.</summary>
        public Task<AulaServiceResponse<List<ViewModels.Calendar.Resource.ResourceViewModel>>> SearchLocations(SearchResourceParameters resourceParameters, CancellationToken ctoken)
        {
            return Get<List<ViewModels.Calendar.Resource.ResourceViewModel>>(Urls.SEARCH_RESOURCES, resourceParameters.ToApiObject(), null, ctoken);
        }

        /// <summary>
        /// Event lists for a period are fetched with Post rather than Get, unlike the institution,
        /// group and important-date lists. The token is passed by name, so the third argument keeps
        /// its default.
        /// </summary>
        public async Task<AulaServiceResponse<List<EventSimpleDto>>> GetEvents(GetEventsParameters parameters, CancellationToken ctoken)
        {
            var response = await Post<List<EventSimpleDto>>(Urls.GET_EVENTS, parameters, ctoken: ctoken);
            return response;
        }

        public async Task<AulaServiceResponse<List<EventSimpleDto>>> GetSchoolEvents(GetEventsForInstitutionRequestModel requestModel, CancellationToken ctoken)
        {
            var response = await Get<List<EventSimpleDto>>(Urls.GET_EVENTS_FOR_INSTITUTION, requestModel, ctoken: ctoken);
            return response;
        }

        public async Task<AulaServiceResponse<List<EventSimpleDto>>> GetTopImportantDate(int numberOfRecord)
        {
            // onlyListFutureEvents is fixed to true, so callers cannot ask for past important
            // dates through this method.
            var parameters = new { numberOfRecord, onlyListFutureEvents = true };
            return await Get<List<EventSimpleDto>>(Urls.GET_IMPORTANT_DATE, parameters);
        }

        /// <summary>
        /// Unlike DeleteEvent, occurrenceDateTime defaults to an empty string here rather than
        /// null. It is put in the object either way.
        /// </summary>
        public async Task<AulaServiceResponse<EventDetailsDto>> GetEventDetail(long eventId, string occurrenceDateTime = "")
        {
            return await Get<EventDetailsDto>(Urls.GET_EVENT_BY_ID, new
            {
                eventId=eventId,
                occurrenceDateTime = occurrenceDateTime,
            });
        }

        public async Task<AulaServiceResponse<bool>> DeleteEvent(long eventId, string occurrenceDateTime = null)
        {
            // Both eventId and occurrenceDateTime go into the object even when occurrenceDateTime
            // is left null.
            return await SimplePost(Urls.DELETE_EVENT, new
            {
                eventId,
                occurrenceDateTime,
            });
        }

        public async Task<AulaServiceResponse<bool>> UpdateCalendarSynchronisationConsent(bool policyAccepted)
        {
            return await SimplePost(Urls.DELETE_CALENDAR_SYNCHRONISATION_CONSENT, new
            {
                policyAccepted,
            });
        }

        public async Task<AulaServiceResponse<CalendarSynchronisationModel>> GetCalendarSynchronisationConsent()
        {
            return await Get<CalendarSynchronisationModel>(Urls.GET_CALENDAR_SYNCHRONISATION_CONSENT);
        }

        public async Task<AulaServiceResponse<List<CalendarSynchronisationMunicipalityFeedModel>>> GetIsCalendarFeedEnabledForMunicipality(string[] municipalitycodes)
        {
            // The array goes into the object under the lowercase name municipalitycodes; how an
            // array is turned into request parameters is left to Get.
            return await Get<List<CalendarSynchronisationMunicipalityFeedModel>>(Urls.GET_CALENDAR_SYNCHRONISATION_MUNICIPALITY_FEED_ENABLED, new
            {
                municipalitycodes,
            });
        }

        public async Task<AulaServiceResponse<List<CalendarSynchronisationConfigurationItem>>> GetCalendarSynchronisationConfigurations()
        {
            return await Get<List<CalendarSynchronisationConfigurationItem>>(Urls.GET_CALENDAR_SYNCHRONISATION_CONFIGURATIONS);
        }

        public async Task<AulaServiceResponse<bool>> CreateCalendarSynchronisationConfiguration(CreateCalendarSynchronizationConfigurationRequest request)
        {
            // Create and update of a synchronisation configuration both convert their request with
            // ToApiObject before posting.
            return await SimplePost(Urls.CREATE_CALENDAR_SYNCHRONISATION_CONFIGURATION, request.ToApiObject());
        }

        public async Task<AulaServiceResponse<bool>> UpdateCalendarSynchronisationConfiguration(UpdateCalendarSynchronizationConfigurationRequest request)
        {
            return await SimplePost(Urls.UPDATE_CALENDAR_SYNCHRONISATION_CONFIGURATION, request.ToApiObject());
        }

        public async Task<AulaServiceResponse<bool>> DeleteCalendarSynchronisationConfiguration(long calendarfeedconfigurationid)
        {
            // The property name is all lowercase here, while GetFeedConfigurationById sends
            // calendarFeedConfigurationId. Since the name comes from the parameter, renaming the
            // parameter changes what is sent.
            return await SimplePost(Urls.DELETE_CALENDAR_SYNCHRONISATION_CONFIGURATION, new
            {
                calendarfeedconfigurationid,
            });
        }

        public async Task<AulaServiceResponse<CalendarSynchronisationConfigurationItem>> GetFeedConfigurationById(long calendarFeedConfigurationId)
        {
            return await Get<CalendarSynchronisationConfigurationItem>(Urls.GET_CALENDAR_SYNCHRONISATION_CONFIGURATIONS_BY_ID, new
            {
                calendarFeedConfigurationId
            });
        }

        public async Task<AulaServiceResponse<List<DelegateAccesses>>> GetDelegatedAccesses()
        {
            return await Get<List<DelegateAccesses>>(Urls.GET_DELEGATED_ACCESSES);
        }

        public async Task<AulaServiceResponse<List<InstitutionDelegateAccessesItem>>> GetInstitutionProfilesWithDelegatedAccesses()
        {
            return await Get<List<InstitutionDelegateAccessesItem>>(Urls.GET_INSTITUTION_PROFILES_DELEGATED_ACCESSES);
        }

        public async Task<AulaServiceResponse<bool>> SetDelegatedAccesses(List<DelegateAccessesInput> delegatedAccess)
        {
            // The list is wrapped under the property delegatedAccess rather than posted as a bare
            // list.
            return await SimplePost(Urls.SET_DELEGATED_ACCESS,new { delegatedAccess});
        }

        public async Task<AulaServiceResponse<List<ConflictEventItem>>> CheckConflictEventForAttendees(CheckEventConflictInput checkEventConflictInput)
        {
            // Conflict checks use Post rather than SimplePost because they return a list of
            // ConflictEventItem instead of a bool.
            return await Post<List<ConflictEventItem>>(Urls.CHECK_EVENT_CONFLICT, checkEventConflictInput);
        }


        /// <summary>
        /// Both birthday lookups take the same GetBirthdayEvents arguments and differ only in the
        /// URL constant.
        /// </summary>
        public async Task<AulaServiceResponse<List<BirthdayEventDto>>> GetBirthdaysForInstitution(TellaRa.Models.Calendar.Birthday.GetBirthdayEvents arguments, CancellationToken ctoken)
        {
            return await Get<List<BirthdayEventDto>>(Urls.GET_BIRTHDAY_EVENT_FOR_INSTITUTION, arguments, ctoken: ctoken);
        }

        public async Task<AulaServiceResponse<List<BirthdayEventDto>>> GetBirthdaysForGroup(TellaRa.Models.Calendar.Birthday.GetBirthdayEvents arguments, CancellationToken ctoken)
        {
            return await Get<List<BirthdayEventDto>>(Urls.GET_BIRTHDAY_EVENT_FOR_GROUP, arguments, ctoken: ctoken);
        }


        public async Task<AulaServiceResponse<List<EventSimpleDto>>> GetEventForGroup(long groupId, DateTime startTime, DateTime endTime, bool includeOnlyInvitedEvents, CancellationToken ctoken)
        {
            // The four arguments are bundled into one anonymous object. startTime and endTime stay
            // DateTime values, so their text form is decided by the helper's serialization.
            return await Get<List<EventSimpleDto>>(Urls.GET_EVENT_FOR_GROUP, new { groupId, startTime, endTime, includeOnlyInvitedEvents }, ctoken: ctoken);
        }

        public async Task<AulaServiceResponse<bool>> DeleteVacation(int id)
        {
            return await SimplePost(Urls.DELETE_VACATION, new { id });
        }

        public async Task<AulaServiceResponse<VacationDetailsDto>> GetVacation(long eventId)
        {
            // Reads from the same GET_EVENT_BY_ID URL as GetEventDetail, but into
            // VacationDetailsDto and without an occurrenceDateTime.
            return await Get<VacationDetailsDto>(Urls.GET_EVENT_BY_ID, new
            {
               eventId
            });
        }

        public async Task<AulaServiceResponse<bool>> AddVacation(VacationEntryDto vacationEntry)
        {
            return await SimplePost(Urls.ADD_VACATION, vacationEntry);
        }

        public async Task<AulaServiceResponse<bool>> RespondToVacationRegistrationRequest(RespondToVacationRegistrationRequestRequestDto vacationEntry)
        {
            return await SimplePost(Urls.RESPOND_TO_VACATION_REGISTRATION_REQUEST, vacationEntry);
        }

        public async Task<AulaServiceResponse<VacationOverviewListItemResultDto[]>> GetFutureVacationRequest(VacationOverviewListRequestDto vacationOverviewListRequest)
        {
            // Returns an array rather than a List, as GetEventTypes and GetVacationRequestResponse
            // also do.
            return await Get<VacationOverviewListItemResultDto[]>(Urls.GET_ALL_FURURE_VACATION_REQUESTS, vacationOverviewListRequest);
        }

        public async Task<AulaServiceResponse<string[]>> GetEventTypes(GetEventTypeRequestDto request)
        {
            return await Get<string[]>(Urls.GET_EVENT_TYPES,request);
        }

        public async Task<AulaServiceResponse<VacationWeekResultDto[]>> GetVacationRequestResponse(GetVacationRequestResponseRequestModel request)
        {
            return await Get<VacationWeekResultDto[]>(Urls.GET_VACATION_REQUEST_RESPONSES,request);
        }


    }
}
