using TellaRa.Tests.App;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class SynchronisationTests
{
    [Fact]
    public void TheFeedsListShowsWhoIsSynchronisedAFeedsAddressesADeletedFeedAndOneCreatedOnceATypeIsChosen()
    {
        using var app = OpenCalendar("guardian.json");
        app.Run("tap layout_calendar_menu");

        var feeds = app.Run("tap calendarMenuCalendarSync");

        // Row 1 is Alma, whose feed is enabled; row 2 is Bo, who has none.
        Assert.Contains("#1 \"AB\" \"Alma Berg\" \"CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_ENABLED\"", feeds);
        Assert.Contains("#2 \"BB\" \"Bo Berg\" \"CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DISABLED\"", feeds);
        // Opening Alma's row shows the details of her feed 51 with its year and week addresses.
        var feed = app.Run("row user_overview_recycler_view 1");
        Assert.Contains("[tvCopyTextYear] \"https://feeds.nordby.example/ical/51/year.ics\"", feed);
        Assert.Contains("[tvCopyTextWeek] \"https://feeds.nordby.example/ical/51/week.ics\"", feed);
        app.Run("tap btnDeleteFeed");
        app.Run("dialog positive");
        // The removal goes out with the feed's configuration id, and the app returns to the
        // overview.
        Assert.Equal("51", Assert.Single(TestApp.Backend.RequestsFor("CalendarFeed.removeFeedConfiguration"))["calendarfeedconfigurationid"]);
        Assert.Equal("CalendarSynchronisationOverviewActivity", app.Top);

        // Bo has no feed, so his row opens the create screen instead of details.
        app.Run("row user_overview_recycler_view 2");
        // Saving with no type chosen is refused in the app, and nothing is sent.
        Assert.Contains("CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_ERROR_TEXT", app.Run("tap ivSaveButton"));
        Assert.Empty(TestApp.Backend.RequestsFor("CalendarFeed.createFeedConfiguration"));
        app.Run("row recycler_view 0");
        // Rows 0 and 1 choose event and excursion, which the request carries as filters[] in that
        // order.
        app.Run("row recycler_view 1");
        app.Run("tap ivSaveButton");

        var create = Assert.Single(TestApp.Backend.RequestsFor("CalendarFeed.createFeedConfiguration"));
        // 202 is Bo's institution profile.
        Assert.Equal("202", create["institutionProfileId"]);
        Assert.Equal(new[] { "event", "excursion" }, create.All("filters[]"));
        Assert.Equal("CalendarSynchronisationOverviewActivity", app.Top);
    }

    [Fact]
    public void AFeedThatTheServerDidNotDeleteStaysOpenWithoutTheSuccessToast()
    {
        using var app = OpenCalendar("guardian.json");
        app.Run("tap layout_calendar_menu");
        app.Run("tap calendarMenuCalendarSync");
        app.Run("row user_overview_recycler_view 0");
        app.Run("tap btnDeleteFeed");

        // The failed removal shows the generic error instead of returning to the overview.
        Assert.Contains("MOBILE_GENERIC_ERROR_MESSAGE", app.Run("dialog positive"));
        var after = app.Run("dialog ok");

        Assert.Equal("52", Assert.Single(TestApp.Backend.RequestsFor("CalendarFeed.removeFeedConfiguration"))["calendarfeedconfigurationid"]);
        // After the error is dismissed, the details stay open and no success toast follows.
        Assert.Equal("CalendarSynchronisationDetailedOverviewActivity", app.Top);
        Assert.DoesNotContain("CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_TOAST_SUCCESS", after);
    }
}
