/*
 * Holds the state of the reminder screen for one calendar event. The event id, receiver count and
 * event type are fixed at construction, and the type picks the translated default and info texts.
 * SendEventReminderHandler validates Message, sends it with the event id through a service manager
 * shared by all instances, and raises OnReminderSent only on success.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar;

public class SendEventReminderPageViewModel : BaseViewModel, IViewModelValidation
{
    /// <summary>
    /// Static, so every instance of this view model sends through the same service manager.
    /// </summary>
    private static MessageServiceManager _serviceManager = new MessageServiceManager();
    /// <summary>
    /// Raised only after a send the handler counts as successful; it may be left null.
    /// </summary>
    public Action OnReminderSent;

    public SendEventReminderPageViewModel(long eventId, long numberOfReceivers, EventType eventType)
    {
        EventId = eventId;
        NumberOfReceivers = numberOfReceivers;
        Type = eventType;
    }

    public static string NAV_BAR_TITLE => 
        "REMINDER".Translate().ToUpper();

    public static string EDITOR_TITLE_TEXT => 
        "MESSAGE_CONTENT".Translate();

    public ControlValidationManager ControlValidationManager { get; } = new();

    /// <summary>
    /// Event types outside both lists fall to the discard and give an empty message rather than an
    /// exception.
    /// </summary>
    public string DefaultReminderMessage => Type switch
    {
        EventType.VacationRegistration => "CALENDAR_SEND_VACATION_REQUEST_REMINDER_DEFAULT_MESSAGE".Translate(),
        EventType.Event or EventType.Holiday or EventType.Other 
            or EventType.Excursion or EventType.SchoolHomeMeeting 
            or EventType.ParentalMeeting or EventType.PerformanceMeeting 
            => "CALENDAR_SEND_EVENT_REMINDER_DEFAULT_MESSAGE".Translate(),
        _ => string.Empty
    };

    private long NumberOfReceivers { get; }
    private long EventId { get; }

    [Required(ErrorMessageKey = "MESSAGE_ALERT_MISSING_MESSAGE")] 
    public string Message { get; set; }

    private EventType Type { get; set; }

    /// <summary>
    /// NumberOfReceivers is the only format argument, so the translated text decides where the
    /// count appears.
    /// </summary>
    public string GetEventReminderInfoText => Type switch
    {
        EventType.VacationRegistration => string.Format("CALENDAR_SEND_VACATION_REQUEST_REMINDER_INFO_TEXT".Translate(), NumberOfReceivers),
        EventType.Event or EventType.Holiday or EventType.Other
            or EventType.Excursion or EventType.SchoolHomeMeeting 
            or EventType.ParentalMeeting or EventType.PerformanceMeeting 
            => string.Format("CALENDAR_SEND_EVENT_REMINDER_INFO_TEXT".Translate(), NumberOfReceivers),
        _ => string.Empty
    };

    public async Task<bool> SendEventReminderHandler()
    {
        // A failed validation returns false before any request is built or the event is raised.
        var validationResult = await ValidatorManager.Validate(this);
        if (!validationResult.Success)
            return false;

        var sendEventReminderRequest = new SendEventReminderRequest()
        {
            EventId = EventId,
            Message = Message
        };
        var response = await _serviceManager.SendEventReminder(sendEventReminderRequest);
        // Any response except -1 and 0 counts as success: 5 succeeds, while 0 or -1 fails.
        bool isSuccessful = response != -1 && response != 0;
        if (isSuccessful)
        {
            OnReminderSent?.Invoke();
        }

        return isSuccessful;
    }
}
