/*
 * Turns a redirect value from an email notification link into in-app navigation. HandlePath strips
 * the redirectTo marker, Base64-decodes the rest into text and searches it for a fixed series of
 * keywords. The first keyword found picks a GoTo helper. Each helper that navigates resolves
 * IEmailNotificationsHandler from the service locator and hands it the caller's context unchanged.
 * The bool result tells the caller whether a specific destination was opened.
 */
namespace TellaRa.ViewModels.EmailNotificationsHandler;

using TellaRa.Interfaces;
using CommonServiceLocator;
using System.Text;

public static class EmailNotificationsHandler
{
    /// <summary>
    /// string.Contains(string) compares ordinally and case-sensitively, so an upper-case keyword in
    /// the decoded text does not match.
    /// </summary>
    private static bool ContainsSubstring(string text, string substring)
    {
        return text.Contains(substring);
    }

    /// <summary>
    /// Returns true only when a keyword led to its screen. The posts fallback, an unsubscribe match
    /// and any exception (invalid Base64, a failed service lookup, a failing navigation call) all
    /// return false. context defaults to default(T) and is passed through untouched.
    /// </summary>
    public static bool HandlePath<T>(string path, T context = default)
    {
        try
        {
            // Both markers are removed wherever they occur, and the longer one goes first so its
            // leading '?' is not left behind: "?redirectTo=abc" becomes "abc", while removing only
            // "redirectTo=" would leave "?abc", which is not valid Base64. A null path becomes an
            // empty string in the next step.
            var redirectTo = path?.Replace("?redirectTo=", string.Empty).Replace("redirectTo=", string.Empty);

            // Zero bytes are dropped before UTF-8 decoding so they do not become characters in the
            // searched text. An empty input decodes to an empty string, which matches no keyword
            // and ends at the default.
            var subjectDecoded = Encoding.UTF8.GetString(Convert.FromBase64String(redirectTo ?? string.Empty)
                .Where(b => b != 0)
                .ToArray());

            if (subjectDecoded is not null)
            {
                // Keywords are tested in this fixed order and the first hit wins, so text
                // containing both "kalender" and "beskeder" opens the calendar, not messages.
                if (ContainsSubstring(subjectDecoded, "opslag"))
                {
                    return GoToPosts(context);
                }

                if (ContainsSubstring(subjectDecoded, "kalender"))
                {
                    return GoToCalendar(context);
                }

                if (ContainsSubstring(subjectDecoded, "beskeder"))
                {
                    return GoToMessages(context);
                }

                if (ContainsSubstring(subjectDecoded, "kommega"))
                {
                    return GoToComeGo(context);
                }

                if (ContainsSubstring(subjectDecoded, "galleri"))
                {
                    return GoToGallery(context);
                }

                if (ContainsSubstring(subjectDecoded, "kontakter"))
                {
                    return GoToContacts(context);
                }

                if (ContainsSubstring(subjectDecoded, "filer"))
                {
                    return GoToFiles(context);
                }

                if (ContainsSubstring(subjectDecoded, "grupper"))
                {
                    return GoToGroups(context);
                }

                if (ContainsSubstring(subjectDecoded, "stamkort"))
                {
                    return GoToPersonalData(context);
                }

                if (ContainsSubstring(subjectDecoded, "notifikation"))
                {
                    return GoToNotificationSettings(context);
                }

                if (ContainsSubstring(subjectDecoded, "unsubscribe"))
                {
                    // A match here returns false without navigating, and it also skips the posts
                    // fallback below.
                    return GoToUnsubscribe(context);
                }
            }

            // Reached when no keyword matches.
            return GoToDefault(context);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Opens posts just as a posts match does but reports false, so the caller can tell a
    /// recognised destination from the fallback.
    /// </summary>
    private static bool GoToDefault<T>(T context)
    {
        _ = GoToPosts(context);
        return false;
    }

    private static bool GoToPosts<T>(T context)
    {
        // The handler is looked up on every call rather than kept. The other helpers that navigate
        // follow the same resolve, call, return-true pattern with their own handler method.
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToPosts(context);
        return true;
    }

    private static bool GoToCalendar<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToCalendar(context);
        return true;
    }

    private static bool GoToMessages<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToMessages(context);
        return true;
    }

    private static bool GoToComeGo<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToComeGo(context);
        return true;
    }

    private static bool GoToGallery<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToGallery(context);
        return true;
    }

    private static bool GoToContacts<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToContacts(context);
        return true;
    }

    private static bool GoToFiles<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToFiles(context);
        return true;
    }

    private static bool GoToGroups<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToGroups(context);
        return true;
    }

    private static bool GoToPersonalData<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToPersonalData(context);
        return true;
    }

    private static bool GoToNotificationSettings<T>(T context)
    {
        var view = ServiceLocator.Current.GetInstance<IEmailNotificationsHandler>();
        view.GoToNotificationSettings(context);
        return true;
    }

    private static bool GoToUnsubscribe<T>(T context)
    {
        return false;
    }
}
