using System.Reflection;
using TellaRa.Services.Singleton;

namespace TellaRa.Tests.Calendar;

/// <summary>
/// The calendar's data files give their dates relative to the day of the run ("{{day+N}}", "{{md+N}}",
/// filled in by the stand-in), so the events fall in the weeks that the calendar opens on.
/// </summary>
public static class CalendarData
{
    public static DateTime Day(int days) => DateTime.Today.AddDays(days);

    /// <summary>
    /// Starts the app on the data, signs in and opens the calendar as a user does from whatever the
    /// main page shows: with the phone upright, through the calendar's tab unless the calendar
    /// already shows. The calendar takes one tap a second, so it waits that long.
    /// </summary>
    public static App.TestApp OpenCalendar(string data, bool staffApp = false)
    {
        // A new process of the app starts without the notifications that an earlier app in this
        // test process fetched (they are kept for minutes, and the calendar shows them).
        TellaRa.ViewModels.Notification.NotificationDataManager.MakeNewInstance();
        var app = App.TestApp.Start(Dated(data), staffApp).SignIn();
        if (Android.Content.Res.Resources.System.Configuration.Orientation == Android.Content.Res.Orientation.Landscape) app.Run("rotate");
        if (!app.Screen.Contains("CalendarOverviewFragment")) app.Run("tap \"Calendar\"");
        Assert.True(app.Phone.WaitFor(() => app.Screen.Contains("CalendarOverviewFragment")), "no calendar:\n" + app.Screen);
        app.Run("wait 1100");
        return app;
    }

    /// <summary>The data file under Data/Calendar, for TestApp.Start (the stand-in fills in its dates).</summary>
    public static string Dated(string name) => "Calendar/" + name;
}

/// <summary>
/// A test of the calendar through the app. The app runs in the test process, which outlives it:
/// the calendar screen subscribes to the delegate-access singleton and never leaves it, so before
/// and after each test the singleton starts anew, as with a new process of the app, and no later
/// app runs a screen of an ended one.
/// </summary>
public abstract class CalendarAppTest : IDisposable
{
    protected CalendarAppTest() => NewDelegateAccess();

    public void Dispose() => NewDelegateAccess();

    private static void NewDelegateAccess() =>
        typeof(DelegateAccessManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
}
