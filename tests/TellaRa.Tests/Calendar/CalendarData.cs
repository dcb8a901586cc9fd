namespace TellaRa.Tests.Calendar;

/// <summary>
/// The calendar's data files give their dates relative to the day of the run ("{{day+N}}", "{{md+N}}",
/// filled in by the stand-in), so the events fall in the weeks that the calendar opens on; times carry their offset
/// ("{{tz}}") and all-day dates are midnight UTC, as the server's replies give them.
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

