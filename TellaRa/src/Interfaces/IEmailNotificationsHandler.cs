
/*
 * Declares one GoTo method per area. Each is generic over a context of any type T, so callers can
 * pass whatever context object they hold without casting it.
 */
namespace TellaRa.Interfaces;

public interface IEmailNotificationsHandler
{
    void GoToPosts<T>(T context);
    void GoToCalendar<T>(T context);
    void GoToMessages<T>(T context);
    void GoToComeGo<T>(T context);
    void GoToGallery<T>(T context);
    void GoToContacts<T>(T context);
    void GoToFiles<T>(T context);
    void GoToGroups<T>(T context);
    void GoToPersonalData<T>(T context);
    void GoToNotificationSettings<T>(T context);
}
