using System.Globalization;
using Android.App;
using Android.Widget;
using TellaRa.Tests.App;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class CalendarViewTests
{
    [Fact]
    public void TheCalendarTabShowsTheWeekInTheMonthGridAndTheListTheNextWeekWhenPickedAndTheDaysSideBySideInLandscape()
    {
        using var app = TestApp.Start(Dated("guardian.json")).SignIn();

        var portrait = app.Run("tap \"Calendar\"");

        Assert.Contains($"\"{Day(1).Day}•\"", portrait);
        Assert.Contains("\"08.30\" \"14.00\" \"Skovtur\" \"AB\"", portrait);
        Assert.Contains("\"18.00\" \"19.30\" \"Forældremøde\" \"AB\" \"BB\"", portrait);
        // An all-day event starts under its own day, not the day before, in the users' zone as in UTC.
        string Header(int days) => $"\"{Day(days).ToString("dddd d. MMMM yyyy", new CultureInfo("da-DK")).ToUpper()}\"";
        Assert.Matches($"(?s){Header(3)}(?:(?!Juleferie).)*{Header(4)}\\s+#\\d+ \"CALENDAR_ALL_DAY_LABEL\" \"Juleferie\"", portrait);
        Assert.DoesNotContain("Teater", portrait);
        var week = Assert.Single(TestApp.Backend.RequestsFor("calendar.getEventsByProfileIdsAndResourceIds"));
        Assert.Equal(new[] { "100", "201", "202" }, week.All("instProfileIds[]"));
        Assert.StartsWith(Day(0).ToString("yyyy-MM-dd"), week["start"]);

        var nextWeek = TapDay(app, Day(7));

        Assert.Contains("\"10.00\" \"12.00\" \"Teater\" \"BB\"", nextWeek);
        Assert.DoesNotContain("\"08.30\" \"14.00\" \"Skovtur\"", nextWeek);
        Assert.StartsWith(Day(7).ToString("yyyy-MM-dd"), TestApp.Backend.RequestsFor("calendar.getEventsByProfileIdsAndResourceIds").Last()["start"]);

        var landscape = app.Run("rotate");
        // The phone is the test run's one phone: it is turned back for the tests after this one.
        try
        {
            Assert.Contains("CalendarLandscapeItemFragment", landscape);
            Assert.Contains("\"Teater\"*", landscape);
            Assert.Contains($"\"{Day(7).Day} ", landscape);
        }
        finally { app.Run("rotate"); }
    }

    /// <summary>The user waits a moment (the calendar takes one tap a second) and taps the day in the month grid.</summary>
    private static string TapDay(TestApp app, DateTime day)
    {
        app.Run("wait 1100");
        if (day.Month != DateTime.Today.Month) app.Run("tap \">\"");
        app.Run("wait 1100");
        app.Phone.OnMain(() => TestApp.Views(ActivityStack.Current.Window.DecorView).OfType<TextView>()
            .First(v => v.Enabled && v.Text?.TrimEnd('•') == day.Day.ToString()).PerformClick());
        return app.Run("wait 1500");
    }
}
