using TellaRa.DomainService.ComeGo;
using TellaRa.Tests.App;
using static TellaRa.Tests.ComeGo.ComeGoData;

namespace TellaRa.Tests.ComeGo;

/// <summary>An employee's presence tab in the staff app: the activity list, its edit form, the week overview and the vacation registrations.</summary>
public class StaffPresenceTests
{
    private static TestApp SignedInOnPresence()
    {
        var app = TestApp.Start(ThisWeek("employee.json"), staffApp: true).SignIn();
        app.Run("tap \"Presence\"");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("Ida Berg (Blue room)")), app.Screen);
        return app;
    }

    [Fact]
    public void ActivityListShowsTheDepartmentsChildrenFilteredAndSortedAsChosen()
    {
        using var app = SignedInOnPresence();
        var list = app.Screen;
        Assert.Contains("\"Alma Berg (Blue room)\" \"ACTIVITY_LIST_STATUS_PRESENT\"", list);
        Assert.Contains("\"Bo Berg (Blue room)\" \"ACTIVITY_LIST_STATUS_NOT_PRESENT\"", list);
        Assert.Contains("\"Ida Berg (Blue room)\" \"ACTIVITY_LIST_STATUS_SICK\"", list);

        // The group Blue A of the department: two children.
        Assert.Contains("#4 \"Blue A\"", app.Run("tap activity_list_department_filter_button"));
        app.Run("row recyclerView 4");
        app.Run("back");
        Assert.True(app.Phone.WaitFor(() => app.Screen.Contains("\"Blue room + 1 SEARCH_RECIPIENT_GROUP\"")), app.Screen);
        list = app.Screen;
        Assert.DoesNotContain("Ida Berg", list);
        Assert.Equal("41", Last("presence.getActivityList", "groupIds[]"));

        // Only the present children, sorted by name (the list takes one tap a second).
        app.Run("wait 1000");
        app.Run("tap activity_list_general_filter_button");
        app.Run("row recyclerView 2");
        app.Run("row recyclerView 26");
        list = app.Run("back");
        Assert.DoesNotContain("Bo Berg", list);
        var request = TestApp.Backend.RequestsFor("presence.getActivityList").Last();
        Assert.Equal(("present", "name"), (request["states[]"], request["sortOn"]));
    }

    [Fact]
    public void AChildsActivityIsEditedAloneAndTogetherWithOthers()
    {
        using var app = SignedInOnPresence();
        var form = app.Run("row activity_list_recycler_view 1");
        Assert.Contains("[oe_child_profile_name_label] \"Alma Berg (Blue room)\"", form);
        Assert.Contains("#1 \"START: 11:30\" \"END: 12:15\"", form);
        app.Run("tap oe_child_profile_check_in_or_out_button");
        Assert.Equal(("601", "checkedOut"), (Last("presence.bulkUpdatePresenceStatus", "presenceRegistrationIds[]"), Last("presence.bulkUpdatePresenceStatus", "status")));

        // A nap that has begun, then a later pick-up (the list takes one tap a second).
        app.Run("wait 1000");
        app.Run("row activity_list_recycler_view 1");
        app.Run("row oe_sleeping_time_recyclerView 0");
        app.Run("tap activity_oe_section_sleep_time_new_save");
        Assert.Equal("201", Last("presence.addSleepIntervals", "childIds[]"));
        app.Run("wait 1000");
        app.Run("row activity_list_recycler_view 1");
        app.Pick("PickupCheckOutTimePicker", "16:15");
        app.Run("tap submitButton");
        Assert.Equal(("601", "PICKED_UP_BY", "16.15"), (Last("presence.updatePresenceRegistration", "registrationId"), Last("presence.updatePresenceRegistration", "checkoutType"), Last("presence.updatePresenceRegistration", "pickupBy[exitTime]")));

        // Alma and Bo checked in together.
        app.Run("tap activity_list_edit_button");
        app.Run("row activity_list_recycler_view 1");
        app.Run("row activity_list_recycler_view 2");
        app.Run("wait 1000");
        Assert.Contains("#1 \"Bo Berg (Blue room)\"", app.Run("tap activity_list_edit_selected_button"));
        app.Run("tap oe_profile_section_multiple_check_in_btn");
        var checkIn = TestApp.Backend.RequestsFor("presence.bulkUpdatePresenceStatus").Last();
        Assert.Equal(new[] { "601", "602" }, checkIn.All("presenceRegistrationIds[]"));
        Assert.Equal("present", checkIn["status"]);
    }

    [Fact]
    public void WeekOverviewShowsTheChildrenTheirDistributionAndEditsAChildsTimes()
    {
        using var app = SignedInOnPresence();
        var week = app.Run("menu COME_GO_EMPLOYEE_WEEK_OVERVIEW_TITLE");
        Assert.Contains("\"Ida Berg (Blue room)\" \"COME_GO_WEEKLY_OVERVIEW_CONTENT_SICK\"", week);

        var distribution = app.Run("tap presenceLabelTv");
        Assert.Contains("\"COME_GO_WEEKLY_OVERVIEW_VACATION\" \"1\"", distribution);
        Assert.Contains("\"08:00 - 12:00\" \"2\"", distribution);
        app.Run("back");

        // Alma's next day, from the week overview: she leaves at 16 for the dentist.
        Assert.Contains("[edit_times_departure]* \"15.00\"", app.Run("row comeGoWeekOverviewlstView 1"));
        app.Pick("edit_times_departure", "16:00");
        app.Run("type edit_times_daily_remark Dentist at 16");
        app.Run("tap toolbarRightButton");
        var day = TestApp.Backend.RequestsFor("presence.updatePresenceTemplate").Single();
        Assert.Equal(("201", "16.00", "Dentist at 16"), (day["institutionProfileId"], day["presenceActivity[exitTime]"], day["comment"]));

        // Deciding herself needs the end of her leaving interval: refused, nothing sent.
        app.Run("wait 1000");
        app.Run("row comeGoWeekOverviewlstView 1");
        app.Run("tap \"COME_GO_ACTIVITY_SELF_DECIDE\"");
        Assert.Contains("COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT", app.Run("tap toolbarRightButton"));
        Assert.Single(TestApp.Backend.RequestsFor("presence.updatePresenceTemplate"));
    }

    /// <summary>The week overview numbers weeks as ISO 8601 does in Denmark: Monday 30 December 2024 begins week 1 of 2025.</summary>
    [Fact]
    public void WeekOverviewNumbersTheLastDaysOfDecemberAsTheComingYearsWeekOne()
    {
        Assert.Equal("PRESENCE_WEEK 1", new ComeGoEmployeeDashboardWeekOverviewDomainService().WeekNumberForDisplay(new DateTime(2024, 12, 30)));
    }

    [Fact]
    public void VacationRegistrationsAndTheirAnswersAreListed()
    {
        using var app = SignedInOnPresence();
        var list = app.Run("menu COME_GO_VACATION_REGISTRATION_OVERVIEW_TITLE");
        Assert.Contains("\"Winter break\"", list);
        Assert.Contains("\"Easter\"", list);

        var answers = app.Run("row 1");
        Assert.Equal("VacationRegistrationOverviewActivity", app.Top);
        Assert.Contains("\"Bo Berg (Blue room), Ida Berg (Blue room)\"", answers);
        Assert.Contains("COME_GO_VIEW_VACATION_REQUEST_OVERVIEW_TEXT", answers);
        Assert.Equal("701", Last("calendar.getVacationRequestResponses", "vacationRequestId"));
    }

    [Fact]
    public void AVacationRequestIsSentFromItsFormUnderAWhiteToolbar()
    {
        using var app = SignedInOnPresence();
        app.Run("menu COME_GO_VACATION_REGISTRATION_OVERVIEW_TITLE");
        app.Run("tap FragmentVacationListOverview_createVacationRegistrationBtn");
        var toolbar = app.Phone.OnMain(() => app.Phone.Top.FindViewById(Droid.Resource.Id.toolbar).Background);
        Assert.Equal(Android.Graphics.Color.White, Assert.IsType<Android.Graphics.Drawables.ColorDrawable>(toolbar).Color);
        app.Run("type etTitle Summer closing");
        Assert.Contains("CALENDAR_REQUEST_VACATION_SUCCESS", app.Run("tap createBtn"));
        Assert.Equal("Summer closing", Last("calendar.createVacationRequest", "title"));
    }
}
