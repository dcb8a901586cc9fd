/*
 * Wraps an ICalendarService for the calendar, vacation, delegation and calendar-feed screens.
 * Almost every method follows one order: await the service call, sometimes swap in a translated
 * error message picked from the HTTP code, BackendErrorCode or SubCode, then pass the response to
 * the inherited HandleResponseShowError or HandleResponseIgnoreError with any extra handlers, and
 * finally return Data, the Success flag or a fallback. Event DTOs become typed view models in
 * ConvertEventSimpleDto, whose choice depends on the mapped EventType. The only shared state is
 * what is read from ProfileManager.Instance and GroupManager.Instance, plus a notification sent
 * through RegisteringVacationMessagingCenter after a delete.
 */
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.Calendar;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.Enums.Calendar;
using TellaRa.Exceptions.API;
using TellaRa.Mapper;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Birthday;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.Calendar.CreateEvent;
using TellaRa.Models.Calendar.CreateEvent.Lesson;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Calendar.CreateEvent.SimpleEvent;
using TellaRa.Models.Calendar.CreateEvent.TimeslotEvent;
using TellaRa.Models.Calendar.DailyAggregatedEvents;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Calendar.RespondEvent;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.Models.ComeGo;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.Singleton;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.Calendar.Lesson;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using I18NPortable;
using IdentityModel.OidcClient;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Service, inherited from GenericServiceManager, is the ICalendarService given to the base
/// constructor; every request in this class goes through it.
/// </summary>
public class CalendarServiceManager : GenericServiceManager<ICalendarService>, ICalendarServiceManager
{
    /// <summary>
    /// Uses the given service for all calls, so this manager adds no transport of its own.
    /// </summary>
    public CalendarServiceManager(ICalendarService serviceManager) : base(serviceManager)
    {
    }

    /// <summary>
    /// Builds a new CalendarService, so each manager made this way holds its own service object.
    /// </summary>
    public CalendarServiceManager() : base(new CalendarService())
    {
    }

    /// <summary>
    /// Serves as the detail type of the exception thrown by the 403 handler, so a caller can catch
    /// that one failure apart from others.
    /// </summary>
    public enum GetEventsFailedCode
    {
        /// <summary>
        /// This is the only member; the exception is built without a value, so the type alone marks
        /// the failure.
        /// </summary>
        InstitutionProfileAndResourceDisabled
    }

    /// <summary>
    /// Gives the same result as GetResources, with no extra filtering or mapping.
    /// </summary>
    public async Task<List<ResourceViewModel>> GetLocations(GetCalendarResourcesParameters parameters,
        CancellationToken ctoken)
    {
        return await GetResources(parameters, ctoken);
    }

    public async Task<List<ResourceViewModel>> GetResources(GetCalendarResourcesParameters parameters,
        CancellationToken ctoken)
    {
        // Despite the method name, the request goes to the group-locations endpoint.
        var response = await Service.GetGroupLocations(parameters, ctoken);
        await HandleResponseShowError(response, ErrorHandlerExtensions.GenericErrorHandler());
        // When the response is null this gives null, so callers must expect null as well as a
        // list.
        return response?.Data;
    }

    public async Task<List<ResourceViewModel>> SearchResources(SearchResourceParameters resourceParameters,
        CancellationToken ctoken)
    {
        // Works like GetResources but sends the search parameters to the location search endpoint.
        var response = await Service.SearchLocations(resourceParameters, ctoken);
        await HandleResponseShowError(response, ErrorHandlerExtensions.GenericErrorHandler());
        return response?.Data;
    }

    /// <summary>
    /// Returns the id of the created meeting, or null when the payload or its inner Data is
    /// missing.
    /// </summary>
    public async Task<int?> CreateConversationMeeting(CreateTimeslotEventRequest request)
    {
        // The request is sent first, and the toast text is picked only after the response arrives.
        var response = await Service.CreateTimeslotEvent(request);

        // The toast text is chosen before the call returns a result. Parental meeting is the
        // default for any meeting type not matched below.
        var succcessCreateToast =
            "SUCCESS_TOAST_PARENTAL_MEETING_CREATE".Translate();
        // These are two separate ifs, not else-if, but a request carries a single EventTypeEnum,
        // so at most one of them replaces the default.
        if (request.EventTypeEnum == EventType.PerformanceMeeting)
        {
            succcessCreateToast =
                "SUCCESS_TOAST_PERFORMANCE_MEETING_CREATE".Translate();
        }

        if (request.EventTypeEnum == EventType.SchoolHomeMeeting)
        {
            succcessCreateToast =
                "SUCCESS_TOAST_SCHOOL_HOME_MEETING_CREATE".Translate();
        }

        // The handlers are given in this order: session expiry, then the HTTP 409 conflict
        // handler, which throws ApiFailWithDetailsException, then the success toast.
        await HandleResponseShowError(response,
            new SessionExpiredErrorHandler(),
            CreateConflictResourceHandler(),
            new SuccessToastServiceHandler(succcessCreateToast));
        // The created id sits in the inner Data of the outer payload; Data?.Data turns a missing
        // payload into null.
        return response.Data?.Data;
    }

    /// <summary>
    /// occurrenceDateTime goes to the service unchanged and is null by default.
    /// </summary>
    public async Task<bool> DeleteEvent(long eventId, string occurrenceDateTime = null)
    {
        var response = await Service.DeleteEvent(eventId, occurrenceDateTime);
        await HandleResponseShowError(response, new SuccessToastServiceHandler("SUCCESS_TOAST_EVENT_DELETE".Translate()));

        // Vacation listeners are told about the delete whenever it succeeds, whatever the event
        // type.
        if (response.Success)
        {
            // The argument carries the Delete change type and the deleted event's id, so listeners
            // can tell which entry to drop.
            RegisteringVacationMessagingCenter.NotifyRegisteringVacationChanged(this,
                new RegisteringVacationChangeArgument(RegisteringVacationChangeType.Delete, eventId));
        }

        // Gives false when the response or its Data is null.
        return response?.Data ?? false;
    }

    /// <summary>
    /// Errors are ignored here, so a failed call ends up as a null list rather than a shown error.
    /// </summary>
    public async Task<List<DelegateAccessesItem>> GetDelegatedAccesses()
    {
        var response = await Service.GetDelegatedAccesses();
        await HandleResponseIgnoreError(response);
        // Keeps only delegations owned by one of the current profile's institution profiles, then
        // flattens them to the delegated profiles.
        return response?.Data?.Where(x => ProfileManager.Instance.Profile.InstitutionProfileIds.Contains(x.OwnerInstProfileId))
            .SelectMany(x => x.DelegatedInstProfiles)
            .ToList();
    }

    /// <summary>
    /// Fetches the full event detail only to read its Type field.
    /// </summary>
    public async Task<EventType> GetEventTypeByEventId(long eventId)
    {
        var response = await Service.GetEventDetail(eventId);
        await HandleResponseIgnoreError(response);

        // A missing response or missing type maps to Unknown_Event instead of throwing.
        return response?.Data?.Type?.ToEventTypeEnum() ?? EventType.Unknown_Event;
    }

    /// <summary>
    /// Failures are ignored, and a missing Data gives null instead of an empty view model.
    /// </summary>
    public async Task<VacationEntryViewModel> GetVacationByEventId(long eventId)
    {
        var response = await Service.GetEventDetail(eventId);
        await HandleResponseIgnoreError(response);

        return response.Data == null
            ? null
            : new VacationEntryViewModel(response.Data);
    }

    /// <summary>
    /// isMeeting only chooses which translated text the heavy-load handler receives; the same
    /// detail endpoint is called either way.
    /// </summary>
    internal async Task<EventDetailsViewModel> GetEventDetailViewModel(long eventId, bool isMeeting = false,
        string occurrenceDateTime = "")
    {
        var response = await Service.GetEventDetail(eventId, occurrenceDateTime);

        // This must run before the handler, so that a 404 shows the deleted-event text instead of
        // a generic error.
        CheckIfItemIsDeletedAndSetMessage(response);
        await HandleResponseShowError(response,
            new HeavyLoadingErrorHandler(isMeeting
                ? "CALENDAR_MEETING_EVENT_EXCEED_ERROR".Translate()
                : "CALENDAR_NORMAL_EVENT_EXCEED_ERROR".Translate()));

        // A failed or deleted event ends here as null, after the handlers have run.
        if (response?.Data == null)
        {
            return null;
        }

        return new EventDetailsViewModel(response.Data);
    }

    /// <summary>
    /// Loads the same event detail as the other detail methods, but wraps it for the employee
    /// vacation registration screen with a new domain service created on each call.
    /// </summary>
    public async Task<EmployeeVacationRegistrationOverviewViewModel> GetVacationRegistrationDetailViewModel(
        long eventId)
    {
        var response = await Service.GetEventDetail(eventId);
        CheckIfItemIsDeletedAndSetMessage(response);
        await HandleResponseShowError(response);

        if (response?.Data == null)
        {
            return null;
        }

        return new EmployeeVacationRegistrationOverviewViewModel(response.Data,
            new ComeGoEmployeeDashboardWeekOverviewDomainService());
    }

    /// <summary>
    /// Uses the same steps as GetConversationMeetingById (404 message, default handling, null
    /// check) but builds a lesson view model.
    /// </summary>
    public async Task<LessonDetailViewModel> GetLessonDetail(long eventId)
    {
        var response = await Service.GetEventDetail(eventId);
        CheckIfItemIsDeletedAndSetMessage(response);
        await HandleResponseShowError(response);

        if (response?.Data == null)
        {
            return null;
        }

        return new LessonDetailViewModel(response.Data);
    }

    /// <summary>
    /// Returns null when the response has no Data, after the handlers have run.
    /// </summary>
    internal async Task<ConversationMeetingViewModel> GetConversationMeetingById(long eventId)
    {
        var response = await Service.GetEventDetail(eventId);
        CheckIfItemIsDeletedAndSetMessage(response);
        await HandleResponseShowError(response);

        if (response?.Data == null)
        {
            return null;
        }

        return new ConversationMeetingViewModel(response.Data);
    }

    /// <summary>
    /// Only HTTP status 404 matters here; a null response or status leaves the response untouched.
    /// </summary>
    public void CheckIfItemIsDeletedAndSetMessage(AulaServiceResponse response)
    {
        if (response?.Status?.HttpCode == 404)
        {
            response.SetManualErrorMessage("ERROR_MESSAGE_EVENT_DELETED".Translate());
        }
    }

    /// <summary>
    /// Returns the whole response instead of Data, so the caller can read Status and Success
    /// itself.
    /// </summary>
    public async Task<AulaServiceResponse<List<InstitutionDelegateAccessesItem>>>
        GetInstitutionProfilesWithDelegatedAccesses()
    {
        var response = await Service.GetInstitutionProfilesWithDelegatedAccesses();
        await HandleResponseIgnoreError(response);
        return response;
    }

    /// <summary>
    /// numberOfRecord goes to the service unchanged; the returned events go through the same
    /// type-based conversion as the calendar lists.
    /// </summary>
    public async Task<List<BaseEventViewModel>> GetTopImportantDates(int numberOfRecord)
    {
        var response = await Service.GetTopImportantDate(numberOfRecord);
        await HandleResponseShowError(response);

        if (response?.Data == null)
        {
            return null;
        }

        return ConvertEventSimpleDto(response.Data);
    }

    /// <summary>
    /// Returns the whole response, so the caller decides what to do with Success and Data.
    /// </summary>
    public async Task<AulaServiceResponse<bool>> SetDelegatedAccesses(
        List<DelegateAccessesInput> delegateAccessesInputs)
    {
        var response = await Service.SetDelegatedAccesses(delegateAccessesInputs);
        await HandleResponseShowError(response);
        return response;
    }

    /// <summary>
    /// Uses the same handler order as the meeting create and update calls, so an HTTP 409 resource
    /// conflict throws instead of returning false.
    /// </summary>
    public async Task<bool> UpdateLesson(UpdateLessonRequest lessonRequest)
    {
        var response = await Service.UpdateLessonEvent(lessonRequest);

        await HandleResponseShowError(response, new SessionExpiredErrorHandler(),
                CreateConflictResourceHandler(),
            new SuccessToastServiceHandler("SUCCESS_TOAST_LESSON_UPDATE".Translate()));

        return response?.Data ?? false;
    }

    /// <summary>
    /// Chooses its toast like CreateConversationMeeting, but with the UPDATE keys and a boolean
    /// result.
    /// </summary>
    public async Task<bool> UpdateConversationMeeting(CreateTimeslotEventRequest model)
    {
        var response = await Service.UpdateTimeslotEvent(model);

        var succcessUpdateToast =
            "SUCCESS_TOAST_PARENTAL_MEETING_UPDATE".Translate();
        if (model.EventTypeEnum == EventType.PerformanceMeeting)
        {
            succcessUpdateToast =
                "SUCCESS_TOAST_PERFORMANCE_MEETING_UPDATE".Translate();
        }

        if (model.EventTypeEnum == EventType.SchoolHomeMeeting)
        {
            succcessUpdateToast =
                "SUCCESS_TOAST_SCHOOL_HOME_MEETING_UPDATE".Translate();
        }

        await HandleResponseShowError(response, new SessionExpiredErrorHandler(),
            CreateConflictResourceHandler(),
            new SuccessToastServiceHandler(succcessUpdateToast));

        return response?.Data ?? false;
    }

    /// <summary>
    /// Matches on the HTTP status 409, unlike the timeslot methods, which test BackendErrorCode
    /// 409. The thrown exception carries a CalendarResourceConflict built from that response.
    /// </summary>
    private ThrowExceptionErrorHandler CreateConflictResourceHandler()
    {
        return new ThrowExceptionErrorHandler(serviceResponse => serviceResponse.Status.HttpCode == 409,
            serviceResponse =>
                new ApiFailWithDetailsException<CalendarResourceConflict>(CalendarResourceConflict.Create(
                    serviceResponse)));
    }

    /// <summary>
    /// Errors are ignored and the raw response is returned, so the caller reads the conflict list
    /// and status itself.
    /// </summary>
    public async Task<AulaServiceResponse<List<ConflictEventItem>>> CheckConflictEventForAttendees(
        CheckEventConflictInput checkEventConflictInput)
    {
        var response = await Service.CheckConflictEventForAttendees(checkEventConflictInput);
        await HandleResponseIgnoreError(response);
        return response;
    }

    /// <summary>
    /// Backend code 409 means another user already took the slot; the message asks the user to
    /// choose a new slot.
    /// </summary>
    public async Task<bool> EditTimeslotEvent(RespondTimeslotEventRequest request)
    {
        var response = await Service.EditTimeslotEvent(request);
        // BackendErrorCode is the service's own code inside the status, not the HTTP status, and
        // the replaced text is set before the handlers show it.
        if (response?.Status?.BackendErrorCode == 409)
        {
            response.SetManualErrorMessage("TIMESLOT_IS_ALREADY_REGISTERED".Translate() + "\n" +
                                           "CHOOSE_NEW_SLOT_MESSAGE".Translate());
        }

        await HandleResponseShowError(response,
            new SuccessToastServiceHandler("SUCCESS_TOAST_RESPOND_CONVERSATION_MEETING".Translate()));
        return response?.Data ?? false;
    }

    /// <summary>
    /// Checks 409 before 412 in an else-if chain, so only one message is set even if both checks
    /// could match.
    /// </summary>
    public async Task<bool> RespondTimeslotEvent(RespondTimeslotEventRequest request)
    {
        var response = await Service.RespondTimeslotEvent(request);
        if (response?.Status?.BackendErrorCode == 409)
        {
            response.SetManualErrorMessage("TIMESLOT_IS_ALREADY_REGISTERED".Translate() + "\n" +
                                           "CHOOSE_NEW_SLOT_MESSAGE".Translate());
        }
        else if (response?.Status?.BackendErrorCode == 412)
        {
            response.SetManualErrorMessage("CALENDAR_DEADLINE_EXCEEDED_BE_ERROR".Translate());
        }

        await HandleResponseShowError(response,
            new SuccessToastServiceHandler("SUCCESS_TOAST_RESPOND_CONVERSATION_MEETING".Translate()));

        return response?.Data ?? false;
    }

    /// <summary>
    /// Uses the same 409 message as the timeslot responses but adds no success toast.
    /// </summary>
    public async Task<bool> BlockTimeslot(BlockTimeSlotRequest request)
    {
        var response = await Service.BlockTimeSlot(request);
        if (response?.Status?.BackendErrorCode == 409)
        {
            response.SetManualErrorMessage("TIMESLOT_IS_ALREADY_REGISTERED".Translate() + "\n" +
                                           "CHOOSE_NEW_SLOT_MESSAGE".Translate());
        }

        await HandleResponseShowError(response);
        return response?.Data ?? false;
    }

    /// <summary>
    /// This one call removes either a block or a response, depending on the request; no
    /// code-specific message is set.
    /// </summary>
    public async Task<bool> DeleteBlockingOrResponseToTimeSlot(DeleteTimeslotRequest request)
    {
        var response = await Service.DeleteTimeSlot(request);
        await HandleResponseShowError(response);
        return response?.Data ?? false;
    }

    /// <summary>
    /// The second flag is true when SubCode 25 reports that the participant limit was exceeded. The
    /// caller still gets the Success value separately.
    /// </summary>
    public async Task<(bool success, bool exceededMaximumParticipants)> RespondToSimpleEvent(
        RespondSimpleEventRequest request, bool isUpdateEvent = false)
    {
        // Both setters run before the handlers. If BackendErrorCode is 412 and SubCode is 25
        // together, the participant warning is written second and is the one kept.
        var response = await Service.RespondSimpleEvent(request);
        SetErrorMessageIfExceededDeadline(response);
        SetErrorMessageIfExceededMaximumParticipants(response);
        // The method returns a key, and the key is translated only when the toast handler is
        // built.
        var eventResponseSuccessMessage = EventResponseSuccessMessage(request.ResponseType, isUpdateEvent);
        await HandleResponseShowError(response,
            new SuccessToastServiceHandler(eventResponseSuccessMessage.Translate()));

        // Example: Data true and SubCode 25 gives (true, true); a null response gives (false,
        // false).
        return (response?.Data ?? false, response?.Status?.SubCode == 25);
    }

    /// <summary>
    /// Leaves the response alone for any code other than 412, including a null response or status.
    /// </summary>
    private static void SetErrorMessageIfExceededDeadline(AulaServiceResponse<bool> response)
    {
        if (response?.Status?.BackendErrorCode == 412)
        {
            response.SetManualErrorMessage("CALENDAR_DEADLINE_EXCEEDED_BE_ERROR".Translate());
        }
    }

    /// <summary>
    /// Checks only SubCode 25; SendEventRequest uses this same setter on its update path.
    /// </summary>
    private static void SetErrorMessageIfExceededMaximumParticipants(AulaServiceResponse<bool> response)
    {
        if (response?.Status?.SubCode == 25)
        {
            response.SetManualErrorMessage("CALENDAR_EXCEEDING_MAXIMUM_PARTICIPANTS_WARNING".Translate());
        }
    }

    /// <summary>
    /// Returns a translation key, not translated text. Any type other than Accepted or Declined
    /// gets the tentative message, and isUpdateEvent only affects Accepted.
    /// </summary>
    private string EventResponseSuccessMessage(ResponseType type, bool isUpdateEvent = false)
    {
        // Example: Accepted with isUpdateEvent true gives SUCCESS_TOAST_EVENT_UPDATE, Declined
        // gives the declined key, and any other type keeps the tentative key.
        var successMessage = "SUCCESS_TOAST_INVITATIONS_TENTATIVE";
        if (type == ResponseType.Accepted) successMessage = isUpdateEvent ? "SUCCESS_TOAST_EVENT_UPDATE" : "SUCCESS_TOAST_INVITATIONS_ACCEPTED";
        if (type == ResponseType.Declined)
            successMessage = "SUCCESS_TOAST_INVITATIONS_DECLINED";

        return successMessage;
    }

    /// <summary>
    /// The group id and the time range are packed into one request model for the daily event-count
    /// endpoint.
    /// </summary>
    public async Task<List<DailyAggregatedEventsResultModel>> GetAggregatedEventsForGroupView(DateTime startTime,
        DateTime endTime, long groupId, CancellationToken ctoken = default)
    {
        var response = await Service.GetDailyGroupEventCount(new DailyGroupEventCountRequestModel
        {
            GroupId = groupId,
            Start = startTime,
            End = endTime
        }, ctoken);

        // A 403 for a disabled resource or profile throws here instead of returning a list.
        await HandleResponseShowError(response,
            CreateThrowExceptionErrorHandlerForDisabledResourceAndProfiles());

        // Employees get the data as it is. For other users, each day loses its meeting-type
        // entries, and a day left with none is removed from the list.
        return ProfileManager.Instance.IsEmployee()
            ? response?.Data
            : response?.Data?.Select(x =>
                {
                    // This changes the returned day objects in place before they go into the new
                    // list.
                    x.AggregatedEvents = x.AggregatedEvents
                        .Where(y => !EventTypeUtils.MeetingType.Contains(y.EventType)).ToList();
                    return x;
                })
                .Where(x => x.AggregatedEvents.Any())
                .ToList();
    }

    public async Task<List<DailyAggregatedEventsResultModel>> GetDailyAggregatedEvents(
        GetEventsParameters arguments, CancellationToken ctoken = default)
    {
        var response = await Service.GetDailyAggregatedEvents(arguments, ctoken);

        await HandleResponseShowError(response, CreateThrowExceptionErrorHandlerForDisabledResourceAndProfiles());
        return response?.Data;
    }

    /// <summary>
    /// The predicate needs both checks. Example: HTTP 403 with BackendErrorCode 403 or 409 throws,
    /// while HTTP 409 with backend 409 does not match.
    /// </summary>
    private ThrowExceptionErrorHandler CreateThrowExceptionErrorHandlerForDisabledResourceAndProfiles()
    {
        return new ThrowExceptionErrorHandler(serviceResponse =>
                serviceResponse.Status.HttpCode == 403 && serviceResponse.Status.BackendErrorCode is 409 or 403,
            serviceResponse =>
                new ApiFailWithDetailsException<GetEventsFailedCode>());
    }

    /// <summary>
    /// Group requests come first and the profile and resource request last, so results are appended
    /// in that order.
    /// </summary>
    public async Task<List<BaseEventViewModel>> GetEventList(long[] instProfileIds,
        long[] resourceIds, DateTime startTime,
        DateTime endTime, IEnumerable<EventType> eventTypes, long[] groupIds, string bufferExceedMessage = null,
        CancellationToken ctoken = default)
    {
        // During logout an empty list is returned at once and no request is sent.
        if (ProfileManager.Instance.IsLoggingOut)
        {
            return new List<BaseEventViewModel>();
        }

        // Each task starts when its service method is called, so the requests run at the same time
        // and are only awaited later.
        var responses = new List<Task<AulaServiceResponse<List<EventSimpleDto>>>>();

        if (groupIds != null)
        {
            // The flag sent to every group request is whether any group is currently being chosen
            // in GroupManager, not a per-group value.
            var chosingProfile = GroupManager.Instance.ChoosingGroup != null;
            foreach (var groupId in groupIds)
            {
                responses.Add(Service.GetEventForGroup(groupId, startTime, endTime, chosingProfile,
                    ctoken));
            }
        }

        // The profile and resource request is skipped when both arrays are empty. Both arrays must
        // be non-null, because Any() is called on them.
        if (instProfileIds.Any() || resourceIds.Any())
        {
            responses.Add(
                Service.GetEvents(new GetEventsParameters(instProfileIds,
                    resourceIds,
                    startTime,
                    endTime, eventTypes), ctoken));
        }

        // One handler list serves every response, and it is turned into an array for each call.
        var errorHandlingArguments = new List<IServiceHandler>() {CreateThrowExceptionErrorHandlerForDisabledResourceAndProfiles()};
        // bufferExceedMessage only switches the heavy-load handler on; its text is not passed into
        // the handler here.
        if (!string.IsNullOrEmpty(bufferExceedMessage))
        {
            errorHandlingArguments.Add(new HeavyLoadingErrorHandler());
        }

        var result = new List<BaseEventViewModel>();
        foreach (var response in responses)
        {
            // Responses are awaited one at a time in list order; if a handler throws on an earlier
            // one, the later results are not added.
            var serviceResult = await response;
            await HandleResponseShowError(serviceResult, errorHandlingArguments.ToArray());
            // Only events whose type is in eventTypes are kept. A null eventTypes drops every
            // event, because the comparison with true fails.
            result.AddRange(ConvertEventSimpleDto(serviceResult?.Data?.Where(x => eventTypes?.Contains(x.Type.ToEventTypeEnum())== true)));
        }

        return result;
    }

    /// <summary>
    /// The request model goes to the institution events endpoint unchanged.
    /// </summary>
    public async Task<List<BaseEventViewModel>> GetSchoolEvents(GetEventsForInstitutionRequestModel requestModel,
        string bufferExceedMessage, CancellationToken ctoken = default)
    {
        var response = await Service.GetSchoolEvents(requestModel, ctoken);
        // Without a buffer message, only the default handling is applied.
        var errorHandlingArguments = string.IsNullOrEmpty(bufferExceedMessage)
            ? null
            : new HeavyLoadingErrorHandler[] {new HeavyLoadingErrorHandler(bufferExceedMessage)};
        // A null handler array is passed when there is no buffer message.
        await HandleResponseShowError(response, errorHandlingArguments);
        // A response without Data gives null here, while a successful empty list gives an empty
        // list of view models.
        if (response.Data == null)
        {
            return null;
        }

        return ConvertEventSimpleDto(response.Data);
    }

    /// <summary>
    /// A null input gives an empty list, never null.
    /// </summary>
    private List<BaseEventViewModel> ConvertEventSimpleDto(IEnumerable<EventSimpleDto> events)
    {
        var result = new List<BaseEventViewModel>();
        if (events != null)
        {
            foreach (var @event in events)
            {
                // The DTO's Type is mapped to EventType through AutoMapperConfig.AulaMapper, and
                // the result decides which view model wraps the event.
                switch (AutoMapperConfig.AulaMapper.Map<EventType>(@event.Type))
                {
                    case EventType.VacationRegistration:
                        result.Add(new EmployeeVacationRegistrationOverviewViewModel(@event,
                            new ComeGoEmployeeDashboardWeekOverviewDomainService()));
                        break;
                    // These three meeting types share one view model, and so do all types not
                    // listed, which fall to EventViewModel.
                    case EventType.SchoolHomeMeeting or EventType.ParentalMeeting or EventType.PerformanceMeeting:
                        result.Add(new ConversationMeetingViewModel(@event));
                        break;
                    case EventType.Lesson:
                        result.Add(new LessonOverviewViewModel(@event));
                        break;
                    case EventType.PresenceHoliday:
                        result.Add(new VacationSimpleViewModel(@event));
                        break;
                    default:
                        result.Add(new EventViewModel(@event));
                        break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// showError decides whether failures are shown or ignored; the endpoint is chosen by whether a
    /// group id is set.
    /// </summary>
    public async Task<List<BirthdayEventDto>> GetBirthdays(GetBirthdayEvents arguments, CancellationToken ctoken,
        bool showError)
    {
        AulaServiceResponse<List<BirthdayEventDto>> response = null;
        if (!ProfileManager.Instance.IsLoggingOut)
        {
            // A set GroupId asks for one group's birthdays; otherwise the institution endpoint is
            // used with the same arguments.
            if (arguments.GroupId != null)
            {
                response = await Service.GetBirthdaysForGroup(arguments, ctoken);
            }
            else
            {
                response = await Service.GetBirthdaysForInstitution(arguments, ctoken);
            }

            await (showError
                ? HandleResponseShowError(response)
                : HandleResponseIgnoreError(response));
        }

        // This runs even when no request was made; a null list is left as it is.
        ReplaceLeapDayInNonLeapYear(arguments, response?.Data);
        return response?.Data;
    }

    /// <summary>
    /// Changes the birthday objects in place: keeps year and month and sets the day to 28. Example:
    /// Start and End in 2025 turn a birthday of 29 February 2024 into 28 February 2024. If Start
    /// and End are both in 2024, nothing changes.
    /// </summary>
    private void ReplaceLeapDayInNonLeapYear(GetBirthdayEvents arguments, List<BirthdayEventDto> birthdays)
    {
        if (birthdays != null)
        {
            // The year test checks only the Start and End years, so a range that spans a leap year
            // and begins and ends in non-leap years still shifts the date.
            birthdays.Where(d => (!DateTime.IsLeapYear(arguments.Start.Year) ||
                                  !DateTime.IsLeapYear(arguments.End.Year)) &&
                                 DateTime.IsLeapYear(d.Birthday.Year))
                .Where(d => d.Birthday.Month == 2 && d.Birthday.Day == 29)
                .ForEach(d => d.Birthday = new DateTime(d.Birthday.Year, d.Birthday.Month, 28));
        }
    }

    /// <summary>
    /// Returns whether the call succeeded, plus SubCode 31 or 32 when an update moved an occurrence
    /// out of its series' range; otherwise the code is null.
    /// </summary>
    public async Task<(bool success, int? statusCode)> SendEventRequest(CreateSimpleEventRequest request)
    {
        string successToast = "";
        int? statusCode = null;
        bool result;

        // A null EventId means create; any value means update of that event. Repeating requests go
        // to the series endpoints, others to the simple-event endpoints.
        if (request.EventId == null)
        {
            successToast = "SUCCESS_TOAST_EVENT_CREATE".Translate();
            // A CreateRepeatingEventRequest is a subtype of CreateSimpleEventRequest, so the type
            // test decides which create endpoint is used.
            var newEventResponse = request is CreateRepeatingEventRequest repeatRequest
                ? await Service.CreateRepeatingEvent(repeatRequest)
                : await Service.CreateSimpleEvent(request);

            // Create counts as successful only when both the response payload and its inner Data
            // are present, not by the Success flag.
            result = newEventResponse?.Data != null && newEventResponse.Data?.Data != null;

            // The handlers run after result is computed, so a conflict exception thrown here still
            // leaves the result unused.
            await HandleResponseShowError(newEventResponse,
                new SessionExpiredErrorHandler(), CreateConflictResourceHandler(),
                new SuccessToastServiceHandler(successToast));
            // statusCode is never set on the create path, so a create always returns null as the
            // code.
            return (result, statusCode);
        }

        successToast = "SUCCESS_TOAST_EVENT_UPDATE".Translate();
        var serviceResponse = request is CreateRepeatingEventRequest updateRepeatRequest
            ? await Service.UpdateRepeatingEvent(updateRepeatRequest)
            : await Service.UpdateSimpleEvent(request);
        // The three message setters run before the handlers so the handlers show the translated
        // text. SubCode 26 and 31 or 32 cannot occur together, but if 31 and 32 ever both matched,
        // the later call would decide the message.
        SetErrorMessageIfExceededMaximumParticipants(serviceResponse);
        SetErrorMessagesIfMoveOccurrenceToDateWithAnotherOccurrenceFromTheSameSeries(serviceResponse);
        SetErrorMessageIfMoveOccurrenceOutOfRangeOfSeries(serviceResponse);

        // Only the out-of-range SubCodes are passed back, so the caller can react to them; SubCode
        // 25 and 26 are reported by message alone.
        if (serviceResponse?.Status?.SubCode == 31 || serviceResponse?.Status?.SubCode == 32)
        {
            statusCode = serviceResponse.Status.SubCode;
        }

        // On update, success comes from the boolean Data, unlike the create path, which tests that
        // the payload is present.
        result = serviceResponse?.Data ?? false;

        await HandleResponseShowError(serviceResponse,
            new SessionExpiredErrorHandler(), CreateConflictResourceHandler(),
            new SuccessToastServiceHandler(successToast));

        return (result, statusCode);
    }

    /// <summary>
    /// SubCode 26 means the moved occurrence would land on a date that already holds another
    /// occurrence of the same series.
    /// </summary>
    private void SetErrorMessagesIfMoveOccurrenceToDateWithAnotherOccurrenceFromTheSameSeries(
        AulaServiceResponse<bool> response)
    {
        if (response?.Status?.SubCode == 26)
        {
            response.SetManualErrorMessage(
                "CALENDAR_MOVE_OCCURRENCE_TO_DATE_WITH_ANOTHER_OCCURRENCE_FROM_THE_SAME_SERIES_WARNING".Translate());
        }
    }

    /// <summary>
    /// SubCode 31 and 32 are the before-first and after-last limits of the series range, and
    /// SendEventRequest also passes them back to the caller.
    /// </summary>
    private void SetErrorMessageIfMoveOccurrenceOutOfRangeOfSeries(
        AulaServiceResponse<bool> response)
    {
        if (response?.Status?.SubCode == 31)
        {
            response.SetManualErrorMessage(
                "CALENDAR_CANNOT_MOVE_OCCURRENCE_TO_BEFORE_FIRST_OCCURRENCE_WARNING".Translate());
        }

        if (response?.Status?.SubCode == 32)
        {
            response.SetManualErrorMessage(
                "CALENDAR_CANNOT_MOVE_OCCURRENCE_TO_AFTER_LAST_OCCURRENCE_WARNING".Translate());
        }
    }

    /// <summary>
    /// Reports the response's Success flag, not its Data.
    /// </summary>
    public async Task<bool> DeleteVacation(int vacationId)
    {
        var result = await Service.DeleteVacation(vacationId);
        await HandleResponseShowError(result);
        return result.Success;
    }

    /// <summary>
    /// Returns Data without a null check on the response itself.
    /// </summary>
    public async Task<VacationDetailsDto> GetVacation(long vacationId)
    {
        var result = await Service.GetVacation(vacationId);
        await HandleResponseShowError(result);
        return result.Data;
    }

    /// <summary>
    /// Only the first entry's VacationActive flags decide whether to submit. When no child is
    /// active, nothing is sent and true is returned. An empty list throws on vacationEntries[0].
    /// </summary>
    public async Task<bool> AddVacation(List<VacationEntryViewModel> vacationEntries)
    {
        // The conversion runs before the active check, so it also runs for a list that is then not
        // sent.
        var convertVacationEntriesToDto = ConvertVacationEntriesToDTO(vacationEntries);

        if (!vacationEntries[0].VacationActive.Any(x => x))
        {
            return true;
        }

        // Sends the DTO built earlier, which holds only the ticked children of the first entry and
        // one interval for each entry.
        var response = await Service.AddVacation(convertVacationEntriesToDto);
        if (response?.Status?.BackendErrorCode == 412)
        {
            response.SetManualErrorMessage("CALENDAR_DEADLINE_EXCEEDED_BE_ERROR".Translate());
        }

        // A collection expression builds the handler array; the only extra handler is the success
        // toast.
        IServiceHandler[] errorHandlers =
        [
            new SuccessToastServiceHandler("CALENDAR_REQUEST_VACATION_SUCCESS".Translate())
        ];

        await HandleResponseShowError(response, errorHandlers);
        return response.Success;
    }

    /// <summary>
    /// Single-DTO overload: the same 412 deadline message, but no success toast.
    /// </summary>
    public async Task<bool> AddVacation(VacationEntryDto vacationEntry)
    {
        var response = await Service.AddVacation(vacationEntry);
        if (response?.Status?.BackendErrorCode == 412)
        {
            response.SetManualErrorMessage("CALENDAR_DEADLINE_EXCEEDED_BE_ERROR".Translate());
        }

        await HandleResponseShowError(response);
        return response.Success;
    }

    /// <summary>
    /// Success comes from the Success flag; the toast handler is the only extra handler.
    /// </summary>
    public async Task<bool> RespondToVacationRegistrationRequest(RespondToVacationRegistrationRequestRequestDto request)
    {
        var response = await Service.RespondToVacationRegistrationRequest(request);
        await HandleResponseShowError(response,
            new SuccessToastServiceHandler("CALENDAR_REQUEST_VACATION_ANSWER_SUCCESS".Translate()));
        return response.Success;
    }

    /// <summary>
    /// Returns the array as given by the service, or null when the response or Data is missing.
    /// </summary>
    public async Task<VacationOverviewListItemResultDto[]> GetFutureVacationRequest(
        VacationOverviewListRequestDto arguments)
    {
        var result = await Service.GetFutureVacationRequest(arguments);
        await HandleResponseShowError(result);
        return result?.Data;
    }

    /// <summary>
    /// Uses the same success toast key as AddVacation, but sends a registration request model
    /// instead of vacation entries.
    /// </summary>
    public async Task<bool> RequestRegisterVacation(CreateVacationRegistrationRequest request)
    {
        var result = await Service.CreateVacationRegistrationRequest(request);
        await HandleResponseShowError(result,
            new SuccessToastServiceHandler("CALENDAR_REQUEST_VACATION_SUCCESS".Translate()));
        return result.Success;
    }

    /// <summary>
    /// Sends the update and reports Success, with its own updated-success toast.
    /// </summary>
    public async Task<bool> UpdateVacationRegistrationRequest(UpdateVacationRegistrationRequest request)
    {
        var response = await Service.UpdateVacationRegistrationRequest(request);
        await HandleResponseShowError(response,
            new SuccessToastServiceHandler("CALENDAR_REQUEST_VACATION_UPDATED_SUCCESS".Translate()));
        return response.Success;
    }

    /// <summary>
    /// Example: ChildIds [10, 11, 12] with VacationActive [true, false, true] gives ChildIds [10,
    /// 12]. Comment comes from the first entry, and Intervals holds one start and end pair for each
    /// entry. An empty list gives an empty DTO.
    /// </summary>
    private static VacationEntryDto ConvertVacationEntriesToDTO(List<VacationEntryViewModel> vacationEntries)
    {
        var vacationEntryDto = new VacationEntryDto();

        if (vacationEntries.Any())
        {
            vacationEntryDto.ChildIds = new List<long>();
            // VacationActive must have at least as many items as ChildIds, because it is indexed
            // with the same i.
            for (var i = 0; i < vacationEntries[0].ChildIds.Count; i++)
            {
                if (vacationEntries[0].VacationActive[i])
                {
                    vacationEntryDto.ChildIds.Add(vacationEntries[0].ChildIds[i]);
                }
            }

            vacationEntryDto.Comment = vacationEntries[0].Remark;
            vacationEntryDto.Intervals = vacationEntries.Select(x => new VacationIntervals
                {
                    StartDate = x.StartDate,
                    EndDate = x.EndDate
                })
                .ToList();
        }

        return vacationEntryDto;
    }

    /// <summary>
    /// A null id is sent as it is inside the request model.
    /// </summary>
    public async Task<bool> SetDelegatedContext(long? delegatedInstProfileId)
    {
        var result = await Service.SetDelegatedContext(new SetDelegatedContextRequestModel()
        {
            DelegatedInstProfileId = delegatedInstProfileId
        });
        await HandleResponseShowError(result);
        return result.Success;
    }

    /// <summary>
    /// Returns the context Data, or null when the response or Data is missing.
    /// </summary>
    public async Task<DelegatedContextResultModel> GetDelegatedContext()
    {
        var result = await Service.GetDelegatedContext();
        await HandleResponseShowError(result);
        return result?.Data;
    }

    /// <summary>
    /// Each returned item is converted with ToEventTypeEnum, and a missing Data gives an empty
    /// array instead of null.
    /// </summary>
    public async Task<EventType[]> GetEventTypes(GetEventTypeRequestDto request)
    {
        var result = await Service.GetEventTypes(request);
        await HandleResponseShowError(result);
        return result.Data?.Select(x => x.ToEventTypeEnum()).ToArray() ?? Array.Empty<EventType>();
    }

    /// <summary>
    /// Returns the boolean Data, and false when the response or Data is missing.
    /// </summary>
    public async Task<bool> UpdateCalendarSynchronisationConsent(bool policyAccepted)
    {
        var response = await Service.UpdateCalendarSynchronisationConsent(policyAccepted);
        await HandleResponseShowError(response,
            new SuccessToastServiceHandler("SUCCESS_TOAST_CONSENT_UPDATE".Translate()));
        return response?.Data ?? false;
    }

    /// <summary>
    /// Returns the consent model as Data, or null on a missing response.
    /// </summary>
    public async Task<CalendarSynchronisationModel> GetCalendarSynchronisationConsent()
    {
        var result = await Service.GetCalendarSynchronisationConsent();
        await HandleResponseShowError(result);
        return result?.Data;
    }

    /// <summary>
    /// The municipality codes are sent as one array, and the result lists one feed entry per
    /// returned item.
    /// </summary>
    public async Task<List<CalendarSynchronisationMunicipalityFeedModel>>
        GetIsCalendarFeedEnabledForMunicipality(string[] municipalitycodes)
    {
        var result = await Service.GetIsCalendarFeedEnabledForMunicipality(municipalitycodes);
        await HandleResponseShowError(result);
        return result?.Data;
    }

    /// <summary>
    /// Unlike most getters here, a missing list becomes an empty list, not null.
    /// </summary>
    public async Task<List<CalendarSynchronisationConfigurationItem>> GetCalendarSynchronisationConfigurations()
    {
        var result = await Service.GetCalendarSynchronisationConfigurations();
        await HandleResponseShowError(result);
        return result?.Data ?? new List<CalendarSynchronisationConfigurationItem>();
    }

    /// <summary>
    /// Update, create and delete of feed configurations all return Data, or false when the response
    /// or Data is missing.
    /// </summary>
    public async Task<bool>
        UpdateCalendarSynchronisationConfiguration(UpdateCalendarSynchronizationConfigurationRequest request)
    {
        var result = await Service.UpdateCalendarSynchronisationConfiguration(request);
        await HandleResponseShowError(result);
        return result?.Data ?? false;
    }

    public async Task<bool>
        CreateCalendarSynchronisationConfiguration(CreateCalendarSynchronizationConfigurationRequest request)
    {
        var result = await Service.CreateCalendarSynchronisationConfiguration(request);
        await HandleResponseShowError(result);
        return result?.Data ?? false;
    }

    public async Task<bool> DeleteCalendarSynchronisationConfiguration(long calendarfeedconfigurationid)
    {
        var result = await Service.DeleteCalendarSynchronisationConfiguration(calendarfeedconfigurationid);
        await HandleResponseShowError(result);
        return result?.Data ?? false;
    }

    public async Task<VacationWeekResultDto[]> GetVacationRequestResponse(GetVacationRequestResponseRequestModel request)
    {
        var result = await Service.GetVacationRequestResponse(request);
        await HandleResponseShowError(result);

        // Null data becomes an empty array so callers can iterate without a check.
        return result?.Data ?? new VacationWeekResultDto[0];
    }

    /// <summary>
    /// The current profile's PortalRole is sent, so the list of allowed types depends on that role.
    /// </summary>
    public async Task<List<EventType>> GetEventTypesForCalendarFeed()
    {
        var result = await Service.GetEventTypesForCalendarFeed(ProfileManager.Instance.PortalRole);
        await HandleResponseShowError(result);

        // A missing Data gives an empty list through the collection expression.
        return result.Data?.ToEventTypeList() ?? [];
    }

    /// <summary>
    /// Returns Data without a null check on the response, after default handling.
    /// </summary>
    public async Task<CalendarSynchronisationConfigurationItem> GetFeedConfigurationById(int configurationId)
    {
        var result = await Service.GetFeedConfigurationById(configurationId);
        await HandleResponseShowError(result);
        return result.Data;
    }
}
