using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.Calendar;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.Calendar.CreateEvent.Lesson;
using TellaRa.Models.Calendar.CreateEvent.SimpleEvent;
using TellaRa.Models.Calendar.CreateEvent.TimeslotEvent;
using TellaRa.Models.Calendar.DailyAggregatedEvents;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Calendar.RespondEvent;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;
using TellaRa.ViewModels.Calendar.Lesson;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

namespace TellaRa.ServiceManagers.Interfaces
{
    /// <summary>
    /// Calendar calls to the backend: events, timeslots, lessons, vacations, resources,
    /// synchronisation feeds and delegated access.
    /// </summary>
    public interface ICalendarServiceManager
    {
        /// <summary>
        /// Gets the locations that can be booked for an event.
        /// </summary>
        Task<List<ResourceViewModel>> GetLocations(GetCalendarResourcesParameters parameters, CancellationToken ctoken);

        /// <summary>
        /// Gets the bookable resources that match the parameters.
        /// </summary>
        Task<List<ResourceViewModel>> GetResources(GetCalendarResourcesParameters parameters, CancellationToken ctoken);

        Task<List<ResourceViewModel>> SearchResources(SearchResourceParameters resourceParameters, CancellationToken ctoken);

        /// <summary>
        /// Creates a timeslot conversation meeting. The result is null when creation fails.
        /// </summary>
        Task<int?> CreateConversationMeeting(CreateTimeslotEventRequest request);

        /// <summary>
        /// Deletes an event. Pass occurrenceDateTime to delete a single occurrence of a repeating
        /// event; leave it null to delete the whole event.
        /// </summary>
        Task<bool> DeleteEvent(long eventId, string occurrenceDateTime = null);

        /// <summary>
        /// Get Calendar synchronisation consent
        /// </summary>
        /// <returns></returns>
        Task<CalendarSynchronisationModel> GetCalendarSynchronisationConsent();

        /// <summary>
        /// Get calendar feed by municipalities
        /// </summary>
        /// <returns></returns>
        Task<List<CalendarSynchronisationMunicipalityFeedModel>> GetIsCalendarFeedEnabledForMunicipality(string[] municipalitycodes);

        /// <summary>
        /// Update Calendar synchronisation consent
        /// </summary>
        /// <returns></returns>
        Task<bool> UpdateCalendarSynchronisationConsent(bool policyAccepted);

        /// <summary>
        /// Get list of Calendar synchronisation configurations
        /// </summary>
        /// <returns></returns>
        Task<List<CalendarSynchronisationConfigurationItem>> GetCalendarSynchronisationConfigurations();

        /// <summary>
        /// Create Calendar synchronisation configuration
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<bool> CreateCalendarSynchronisationConfiguration(CreateCalendarSynchronizationConfigurationRequest request);

        /// <summary>
        /// Update Calendar synchronisation configuration
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<bool> UpdateCalendarSynchronisationConfiguration(UpdateCalendarSynchronizationConfigurationRequest request);

        /// <summary>
        /// Delete feed configuration for calendar API
        /// </summary>
        /// <param name="calendarfeedconfigurationid"></param>
        /// <returns></returns>
        Task<bool> DeleteCalendarSynchronisationConfiguration(long calendarfeedconfigurationid);

        /// <summary>
        /// Get event types for calendar synchronisation configuration
        /// </summary>
        /// <returns></returns>
        Task<List<EventType>> GetEventTypesForCalendarFeed();

        /// <summary>
        /// Gets the delegated calendar accesses of the current profile.
        /// </summary>
        Task<List<DelegateAccessesItem>> GetDelegatedAccesses();

        /// <summary>
        /// Get the event type of an event
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        Task<EventType> GetEventTypeByEventId(long eventId);

        /// <summary>
        /// Handles loading of all data needed to present a detail view for a vacation registration event    
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        Task<EmployeeVacationRegistrationOverviewViewModel> GetVacationRegistrationDetailViewModel(long eventId);

        /// <summary>
        /// Handles loading of all data needed to present a detail view for a lesson event    
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        Task<LessonDetailViewModel> GetLessonDetail(long eventId);

        /// <summary>
        /// Looks at a failed response to see whether the item was deleted, and sets the message to
        /// show if so.
        /// </summary>
        void CheckIfItemIsDeletedAndSetMessage(AulaServiceResponse response);

        /// <summary>
        /// Retrieves a list of institution profiles with delegate calendar events 
        /// </summary>
        /// <returns>The list of profiles with delegate calendar events</returns>
        Task<AulaServiceResponse<List<InstitutionDelegateAccessesItem>>> GetInstitutionProfilesWithDelegatedAccesses();

        /// <summary>
        /// Retrieves an amount of the top important dates that will be shown on the important dates list.
        /// </summary>
        /// <param name="numberOfRecord"></param>
        /// <returns>List of all top important dates per calendar event's category</returns>
        Task<List<BaseEventViewModel>> GetTopImportantDates(int numberOfRecord);

        /// <summary>
        /// Applies changes in which representatives have access to browse the calendar of a child
        /// </summary>
        /// <param name="delegateAccessesInputs">A list with the new permissions to apply</param>
        /// <returns><see cref="bool"/> that check if the update has been successful or not</returns>
        Task<AulaServiceResponse<bool>> SetDelegatedAccesses(List<DelegateAccessesInput> delegateAccessesInputs);

        /// <summary>
        /// Sends changes to a lesson. Returns whether the backend accepted them.
        /// </summary>
        Task<bool> UpdateLesson(UpdateLessonRequest lessonRequest);

        /// <summary>
        /// Updates a conversation meeting with the same request model used to create one.
        /// </summary>
        Task<bool> UpdateConversationMeeting(CreateTimeslotEventRequest model);

        /// <summary>
        /// Returns events that overlap for the given attendees, so the user can be warned before
        /// saving.
        /// </summary>
        Task<AulaServiceResponse<List<ConflictEventItem>>> CheckConflictEventForAttendees(CheckEventConflictInput checkEventConflictInput);

        /// <summary>
        /// Changes an existing answer to a timeslot.
        /// </summary>
        Task<bool> EditTimeslotEvent(RespondTimeslotEventRequest request);

        Task<bool> RespondTimeslotEvent(RespondTimeslotEventRequest request);

        /// <summary>
        /// Marks a timeslot as blocked so no one can book it.
        /// </summary>
        Task<bool> BlockTimeslot(BlockTimeSlotRequest request);

        /// <summary>
        /// Removes either a block or a booking from a timeslot.
        /// </summary>
        Task<bool> DeleteBlockingOrResponseToTimeSlot(DeleteTimeslotRequest request);
        /// <summary>
        /// Besides success, tells whether the answer exceeded the event's maximum number of
        /// participants. Set isUpdateEvent when changing an earlier answer.
        /// </summary>
        Task<(bool success, bool exceededMaximumParticipants)> RespondToSimpleEvent(RespondSimpleEventRequest request, bool isUpdateEvent = false);
        /// <summary>
        /// Gets aggregated daily events for one group between startTime and endTime.
        /// </summary>
        Task<List<DailyAggregatedEventsResultModel>> GetAggregatedEventsForGroupView(DateTime startTime, DateTime endTime, long groupId, CancellationToken ctoken = default);

        /// <summary>
        /// Gets daily aggregated events for the given parameters.
        /// </summary>
        Task<List<DailyAggregatedEventsResultModel>> GetDailyAggregatedEvents(GetEventsParameters arguments, CancellationToken ctoken = default);

        /// <summary>
        /// Gets a global list of events
        /// </summary>
        /// <param name="instProfileIds"></param>
        /// <param name="resourceIds"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="eventTypes"></param>
        /// <param name="groupIds"></param>
        /// <param name="bufferExceedMessage"></param>
        /// <param name="ctoken"></param>
        /// <returns></returns>
        Task<List<BaseEventViewModel>> GetEventList(long[] instProfileIds, long[] resourceIds, DateTime startTime, DateTime endTime, IEnumerable<EventType> eventTypes, long[] groupIds, string bufferExceedMessage = null, CancellationToken ctoken = default);

        /// <summary>
        /// Get School events list
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="bufferExceedMessage"></param>
        /// <param name="ctoken"></param>
        Task<List<BaseEventViewModel>> GetSchoolEvents(GetEventsForInstitutionRequestModel requestModel, string bufferExceedMessage, CancellationToken ctoken = default);

        /// <summary>
        /// The showError flag controls whether a failure is shown to the user.
        /// </summary>
        Task<List<BirthdayEventDto>> GetBirthdays(Models.Calendar.Birthday.GetBirthdayEvents arguments, CancellationToken ctoken, bool showError);

        /// <summary>
        /// Sends a request to the backend to create either a simple event or a respond timeslot/block event
        /// with the server generating a calendar event id
        /// </summary>
        /// <param name="request"></param>
        /// <returns>
        /// Boolean stating whether the creation was a success
        /// Nullable integer holding the server's sub code when an updated occurrence was moved out of
        /// the series' range (31 or 32), else null
        /// </returns>
        Task<(bool success, int? statusCode)> SendEventRequest(CreateSimpleEventRequest request);

        /// <summary>
        /// Takes the vacation id as an int, while GetVacation takes a long.
        /// </summary>
        Task<bool> DeleteVacation(int vacationId);
        Task<VacationDetailsDto> GetVacation(long vacationId);

        /// <summary>
        /// Adds several vacation entries in one call. An overload below adds a single entry.
        /// </summary>
        Task<bool> AddVacation(List<VacationEntryViewModel> vacationEntries);

        /// <summary>
        /// Sends a guardian's answer to a vacation registration request.
        /// </summary>
        Task<bool> RespondToVacationRegistrationRequest(RespondToVacationRegistrationRequestRequestDto request);

        /// <summary>
        /// Gets vacation requests that are still to come.
        /// </summary>
        Task<VacationOverviewListItemResultDto[]> GetFutureVacationRequest(VacationOverviewListRequestDto arguments);

        /// <summary>
        /// Creates a vacation registration request.
        /// </summary>
        Task<bool> RequestRegisterVacation(CreateVacationRegistrationRequest request);

        Task<bool> UpdateVacationRegistrationRequest(UpdateVacationRegistrationRequest request);

        /// <summary>
        /// Sets the delegated profile whose calendar is viewed. Pass null to go back to the user's
        /// own context.
        /// </summary>
        Task<bool> SetDelegatedContext(long? delegatedInstProfileId);

        /// <summary>
        /// Gets the calendar context that may have been set previously if the context was a guardian (and there are delegated children)
        /// or another profile type with delegated children.
        /// This allows Guardians and other profiles with delegated children to set the calendar context on the backend, so that all list methods will contain events regardless of the calendar context.
        /// </summary>
        Task<DelegatedContextResultModel> GetDelegatedContext();

        /// <summary>
        /// Gets the event types allowed for the request.
        /// </summary>
        Task<EventType[]> GetEventTypes(GetEventTypeRequestDto request);

        /// <summary>
        /// Adds a single vacation entry given as a DTO.
        /// </summary>
        Task<bool> AddVacation(VacationEntryDto vacationEntry);
    }
}
