/*
 * Declares the asynchronous calendar operations: reading events, daily aggregates, birthdays and
 * school or group events; creating, updating, responding to and deleting simple, repeating,
 * timeslot and lesson events; managing delegated access; handling vacations and vacation
 * registration requests; and configuring calendar feed synchronisation. Every method returns a
 * Task of AulaServiceResponse<T>, so callers always unwrap the payload from that response type.
 * The create methods for simple, repeating and timeslot events and for vacation registration
 * requests return an IdWrapperResultModel, while most updates, responses and deletes return only a
 * bool.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Enums;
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
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using TellaRa.DTOs.Calendar;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.Models.Calendar.Birthday;

namespace TellaRa.Services.Web.Interfaces
{
    /// <summary>
    /// Extends ISimpleService. Methods that declare a CancellationToken with a default can be
    /// called without one; methods that declare it with no default need one.
    /// </summary>
    public interface ICalendarService : ISimpleService
    {
        /// <summary>
        /// Both daily queries return the same DailyAggregatedEventsResultModel list, whether the
        /// request uses general event parameters or group counts. GetEvents takes the same
        /// GetEventsParameters but returns individual EventSimpleDto items instead.
        /// </summary>
        Task<AulaServiceResponse<List<DailyAggregatedEventsResultModel>>> GetDailyAggregatedEvents(GetEventsParameters request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<List<DailyAggregatedEventsResultModel>>> GetDailyGroupEventCount(DailyGroupEventCountRequestModel request, CancellationToken ctoken = default);

        /// <summary>
        /// The setter reports only success as a bool. The getter takes nothing but the token, so
        /// the context it returns is not identified by anything the caller passes.
        /// </summary>
        Task<AulaServiceResponse<bool>> SetDelegatedContext(SetDelegatedContextRequestModel request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<DelegatedContextResultModel>> GetDelegatedContext(CancellationToken ctoken = default);

        Task<AulaServiceResponse<IdWrapperResultModel>> CreateSimpleEvent(CreateSimpleEventRequest request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<IdWrapperResultModel>> CreateVacationRegistrationRequest(CreateVacationRegistrationRequest request, CancellationToken ctoken = default);

        /// <summary>
        /// Unlike the other updates here, this one returns an IdWrapperResultModel rather than a
        /// bool.
        /// </summary>
        Task<AulaServiceResponse<IdWrapperResultModel>> UpdateVacationRegistrationRequest(UpdateVacationRegistrationRequest request, CancellationToken ctoken = default);
        
        Task<AulaServiceResponse<IdWrapperResultModel>> CreateRepeatingEvent(CreateRepeatingEventRequest request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<IdWrapperResultModel>> CreateTimeslotEvent(CreateTimeslotEventRequest request, CancellationToken ctoken = default);

        /// <summary>
        /// Each event update reuses its Create...Request type, so changing a create request model
        /// also changes what the matching update sends.
        /// </summary>
        Task<AulaServiceResponse<bool>> UpdateSimpleEvent(CreateSimpleEventRequest request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<bool>> UpdateRepeatingEvent(CreateRepeatingEventRequest request, CancellationToken ctoken = default);

        Task<AulaServiceResponse<bool>> UpdateTimeslotEvent(CreateTimeslotEventRequest request, CancellationToken ctoken = default);

        /// <summary>
        /// From here on, most members declare no CancellationToken, so callers cannot cancel them
        /// through this interface.
        /// </summary>
        Task<AulaServiceResponse<bool>> UpdateLessonEvent(UpdateLessonRequest request);

        Task<AulaServiceResponse<bool>> RespondSimpleEvent(RespondSimpleEventRequest request);

        Task<AulaServiceResponse<bool>> RespondTimeslotEvent(RespondTimeslotEventRequest request);

        /// <summary>
        /// Takes the same RespondTimeslotEventRequest as RespondTimeslotEvent; only the method
        /// chosen tells the implementation which operation is wanted.
        /// </summary>
        Task<AulaServiceResponse<bool>> EditTimeslotEvent(RespondTimeslotEventRequest request);

        Task<AulaServiceResponse<bool>> BlockTimeSlot(BlockTimeSlotRequest request);

        Task<AulaServiceResponse<bool>> DeleteTimeSlot(DeleteTimeslotRequest request);

        #region CalendarSynchronisation

        /// <summary>
        /// Consent is read and written through separate calls, and the update sends only the
        /// accepted flag.
        /// </summary>
        Task<AulaServiceResponse<CalendarSynchronisationModel>> GetCalendarSynchronisationConsent();

        /// <summary>
        /// Takes all municipality codes in one array and returns one list for the whole batch.
        /// </summary>
        Task<AulaServiceResponse<List<CalendarSynchronisationMunicipalityFeedModel>>> GetIsCalendarFeedEnabledForMunicipality(string[] municipalitycodes);

        Task<AulaServiceResponse<bool>> UpdateCalendarSynchronisationConsent(bool policyAccepted);

        Task<AulaServiceResponse<List<CalendarSynchronisationConfigurationItem>>> GetCalendarSynchronisationConfigurations();

        Task<AulaServiceResponse<bool>> CreateCalendarSynchronisationConfiguration(CreateCalendarSynchronizationConfigurationRequest request);

        Task<AulaServiceResponse<bool>> UpdateCalendarSynchronisationConfiguration(UpdateCalendarSynchronizationConfigurationRequest request);
        /// <summary>
        /// Identifies the configuration by a long id, the same type GetFeedConfigurationById takes.
        /// </summary>
        Task<AulaServiceResponse<bool>> DeleteCalendarSynchronisationConfiguration(long calendarfeedconfigurationid);
        /// <summary>
        /// The result type is written in full to pin it to the CalendarSynchronisation namespace.
        /// The PortalRole argument selects which role's event types are requested.
        /// </summary>
        Task<AulaServiceResponse<TellaRa.Models.Calendar.CalendarSynchronisation.GetEventTypesByPortalRoleResultModel>> GetEventTypesForCalendarFeed(PortalRole instancePortalRole);

        #endregion

        /// <summary>
        /// These resource and location lookups declare the token with no default, so every caller
        /// must pass one, even CancellationToken.None.
        /// </summary>
        Task<AulaServiceResponse<List<CreateEventLocationResource>>> SearchResources(SearchResourceParameters resourceParameters, CancellationToken ctoken);

        Task<AulaServiceResponse<List<CreateEventLocationResource>>> GetCalendarResources(GetCalendarResourcesParameters parameters, CancellationToken ctoken);

        Task<AulaServiceResponse<List<ViewModels.Calendar.Resource.ResourceViewModel>>> GetGroupLocations(GetCalendarResourcesParameters parameters, CancellationToken ctoken);

        Task<AulaServiceResponse<List<ViewModels.Calendar.Resource.ResourceViewModel>>> SearchLocations(SearchResourceParameters resourceParameters, CancellationToken ctoken);

        Task<AulaServiceResponse<List<EventSimpleDto>>> GetEvents(GetEventsParameters parameters, CancellationToken ctoken);

        Task<AulaServiceResponse<List<EventSimpleDto>>> GetSchoolEvents(GetEventsForInstitutionRequestModel requestModel, CancellationToken ctoken);

        Task<AulaServiceResponse<List<EventSimpleDto>>> GetTopImportantDate(int numberOfRecord);
        /// <summary>
        /// occurrenceDateTime is optional here and in DeleteEvent, so an event can be addressed by
        /// id alone or by id plus an occurrence string.
        /// </summary>
        Task<AulaServiceResponse<EventDetailsDto>> GetEventDetail(long eventId, string occurrenceDateTime = "");

        Task<AulaServiceResponse<bool>> DeleteEvent(long eventId, string occurrenceDateTime = null);

        Task<AulaServiceResponse<List<DelegateAccesses>>> GetDelegatedAccesses();

        Task<AulaServiceResponse<List<InstitutionDelegateAccessesItem>>> GetInstitutionProfilesWithDelegatedAccesses();

        Task<AulaServiceResponse<bool>> SetDelegatedAccesses(List<DelegateAccessesInput> delegatedAccess);

        Task<AulaServiceResponse<List<ConflictEventItem>>> CheckConflictEventForAttendees(CheckEventConflictInput checkEventConflictInput);
        Task<AulaServiceResponse<List<BirthdayEventDto>>> GetBirthdaysForInstitution(GetBirthdayEvents arguments, CancellationToken ctoken);
        Task<AulaServiceResponse<List<BirthdayEventDto>>> GetBirthdaysForGroup(GetBirthdayEvents arguments, CancellationToken ctoken);
        /// <summary>
        /// Takes the time window and the invited-only filter as separate arguments rather than as a
        /// request model.
        /// </summary>
        Task<AulaServiceResponse<List<EventSimpleDto>>> GetEventForGroup(long groupId, System.DateTime startTime, System.DateTime endTime, bool includeOnlyInvitedEvents, CancellationToken ctoken);
        Task<AulaServiceResponse<bool>> DeleteVacation(int id);
        Task<AulaServiceResponse<VacationDetailsDto>> GetVacation(long eventId);
        /// <summary>
        /// Uses the same VacationEntryDto type as IComeGoService.AddVacation, so both services
        /// accept one vacation entry shape.
        /// </summary>
        Task<AulaServiceResponse<bool>> AddVacation(TellaRa.DTOs.ComeGo.VacationEntryDto vacationEntry);
        Task<AulaServiceResponse<bool>> RespondToVacationRegistrationRequest(RespondToVacationRegistrationRequestRequestDto vacationEntry);
        Task<AulaServiceResponse<VacationOverviewListItemResultDto[]>> GetFutureVacationRequest(VacationOverviewListRequestDto vacationOverviewListRequest);
        Task<AulaServiceResponse<string[]>> GetEventTypes(GetEventTypeRequestDto request);
        Task<AulaServiceResponse<VacationWeekResultDto[]>> GetVacationRequestResponse(GetVacationRequestResponseRequestModel request);
        Task<AulaServiceResponse<CalendarSynchronisationConfigurationItem>> GetFeedConfigurationById(long calendarFeedConfigurationId);
    }
}
