using TellaRa.Tests.App;
using static TellaRa.Tests.ComeGo.ComeGoData;

namespace TellaRa.Tests.ComeGo;

/// <summary>The guardian's presence tab: the daily overview and the planning pages, on the data's two children.</summary>
public class GuardianPresenceTests
{
    private static TestApp SignedInOnPresence()
    {
        var app = TestApp.Start(ThisWeek("guardian.json")).SignIn();
        app.Run("tap \"Presence\"");
        // Waits for a child's row, so each test starts with the overview loaded.
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("Bo Berg (Blue room)")), app.Screen);
        return app;
    }

    [Fact]
    public void DailyOverviewShowsEachChildsStatusAndTimesOfToday()
    {
        using var app = SignedInOnPresence();

        var screen = app.Screen;
        // Alma is checked in and at the playground, picked up by her grandmother; Bo is not there yet.
        Assert.Contains("\"Alma Berg (Blue room)\" \"COME_GO_DAILY_OVERVIEW_STATUS\" \"Playground\" \"COME_GO_ACTIVITY_CHECKIN_PAST_TENSE\" \"07.45\"", screen);
        // Two spare-time intervals show on separate lines.
        Assert.Contains("\"11.30 - 12.15\n13.00 - 13.20\"", screen);
        Assert.Contains("\"Grandma Inge\"", screen);
        Assert.Contains("\"Bo Berg (Blue room)\" \"COME_GO_DAILY_OVERVIEW_STATUS\" \"COME_GO_STATUS_NOT_PRESENT\" \"COME_GO_ACTIVITY_CHECKIN\" \"08.15\"", screen);
        // The overview is fetched for both children, 201 then 202.
        Assert.Equal("201,202", string.Join(",", TestApp.Backend.RequestsFor("presence.getDailyOverview").Last().All("childIds[]")));
    }

    [Fact]
    public void ThreePresenceAlertsOpenTheirListWhereOneOpensItsEventAndAnotherIsCleared()
    {
        using var app = SignedInOnPresence();
        Assert.Contains("list (3 rows)", app.Run("tap \"SEE_ALL_BUTTON_TEXT\""));
        Assert.Equal("ComeGoAllNotificationActivity", app.Top);

        // The changed go-home alert opens its event; a cancelled vacation request is cleared on a tap.
        Assert.Contains("\"Bo goes home with Lucas Berg\"", app.Run("tap \"ALERT_REPLY\""));
        app.Run("back");
        app.Run("tap \"NOTIFICATION_CANCELLED_VACATION\"");
        // The alert is cleared through a request, so the list is read only once that request is
        // seen.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("notifications.deleteNotifications").Any()), app.Screen);
        Assert.Contains("list (2 rows)", app.Run("screen"));
        Assert.Equal("n-pres-1", Last("notifications.deleteNotifications", "notifications[0][notificationId]"));
    }

    [Fact]
    public void TimesOfAChildsDayAreEditedAndAnEndBeforeTheStartIsRefused()
    {
        using var app = SignedInOnPresence();
        app.Run("menu COME_GO_PLANNING_TITLE");
        app.Run("tap parents_calendar_pick_up_and_arrival_times");
        // Alma's week template: 07.30 to 15.30, picked up by Grandma Inge.
        var week = app.Run("row 0");
        Assert.Contains("\"PRESENCE_TIMES_TIME_LABEL 07.30 - 15.30\" \"COME_GO_ACTIVITY_PICK_UP:  Grandma Inge\"", week);
        Assert.Contains("\"COME_GO_ACTIVITY_GO_HOME_WITH:  Lucas Berg\" \"COME_GO_CHILDREN_REPEATED_TEMPLATE\"", week);

        // Next week's Tuesday: the end moves to 16:30 and Lucas Berg from the suggestions picks her up.
        Assert.Contains("[dateTimeComeGoDetailTimesPickupToValue]* \"15.00\"", app.Run("row ComeGo_ViewTimes_RecyclerView 8"));
        // The time is picked as "16:30" but sent as "16.30".
        app.Pick("dateTimeComeGoDetailTimesPickupToValue", "16:30");
        app.Run("type autoCompleteEditText Lu");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("Lucas Berg")), app.Screen);
        app.Run("row 3");
        app.Run("tap mTvRightButton");
        Assert.Equal("ComeGoViewTimesActivity", app.Top);
        // The chosen name is also saved as a pickup suggestion.
        Assert.Equal("Lucas Berg", Last("presence.savePickupNames", "pickupName"));
        var day = TestApp.Backend.RequestsFor("presence.updatePresenceTemplate").Single();
        // ThisMonday plus 8 days is next week's Tuesday.
        Assert.Equal(ThisMonday.AddDays(8).ToString("yyyy-MM-dd"), day["byDate"]);
        Assert.Equal("16.30", day["presenceActivity[pickup][exitTime]"]);
        Assert.Equal("Lucas Berg", day["presenceActivity[pickup][exitWith]"]);
        Assert.Equal("PICKED_UP_BY", day["presenceActivity[activityType]"]);

        // A spare-time activity that ends before it starts is refused with the code's message.
        app.Run("row ComeGo_ViewTimes_RecyclerView 8");
        app.Run("tap freeTimeActivitySwitch");
        // An end of 12:00 lies before the activity's start, so the save is refused.
        app.Pick("freeTimeActivityEndTimePicker", "12:00");
        Assert.Contains("COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT", app.Run("tap mTvRightButton"));
        Assert.Equal("ComeGoDetailTimesActivity", app.Top);
        // Still one template update: the refused save sent nothing.
        Assert.Single(TestApp.Backend.RequestsFor("presence.updatePresenceTemplate"));
    }

    [Fact]
    public void ADayTurnedFromGoingHomeWithToPickupIsCheckedOnItsPickupTimes()
    {
        using var app = SignedInOnPresence();
        app.Run("menu COME_GO_PLANNING_TITLE");
        app.Run("tap parents_calendar_pick_up_and_arrival_times");
        app.Run("row 0");
        // Next week's Thursday: Lucas Berg takes her home, at 17.30 after closing (17.00).
        app.Run("row ComeGo_ViewTimes_RecyclerView 10");
        // This edits the single day, not the repeated template.
        app.Run("dialog COME_GO_PRESENCE_TEMPLATE_EDIT_SINGLE_DAY");
        // 17:30 lies after the 17.00 closing, and the warning shows as soon as the time is picked.
        Assert.Contains("COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS", app.Pick("dateTimeComeGoDetailTimesGoWithToValue", "17:30"));

        // Picked up from 08.00 to 16.00 instead: within the opening hours, no warning.
        app.Run("tap comeGoStatusTypeSelectableBoxContainer");
        // Row 0 chooses pickup; its end of 16.00 lies within the opening hours.
        var day = app.Run("row 0");
        Assert.Contains("[dateTimeComeGoDetailTimesPickupToValue]* \"16.00\"", day);
        Assert.DoesNotContain("COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS", day);
    }

    [Fact]
    public void AChildIsReportedSickAndAbsentAndAVacationRequestIsAnswered()
    {
        using var app = SignedInOnPresence();
        Assert.Contains("\"COME_GO_CHILDREN_SICKNESS_BODY_TEXT\" [x]", app.Run("tap dailyOverviewItem_sicknessSection_switch_as"));
        Assert.Equal("1", Last("presence.updateStatusByInstitutionProfileIds", "status"));
        // The status is set for Alma, 201, alone.
        Assert.Equal("201", Last("presence.updateStatusByInstitutionProfileIds", "institutionProfileIds[]"));

        // A vacation for no child is refused; for Alma it is sent with its end date and note.
        app.Run("menu COME_GO_PLANNING_TITLE");
        app.Run("tap acitivity_parents_calendar_vacation_registration");
        app.Run("tap \"PRESENCE_REPORT_VACATION\"");
        app.Run("tap childsSwitchSwitch");
        app.Run("row childVacationSwitchRecyclerView 1");
        // After these two taps no child is chosen, so the vacation is refused.
        Assert.Contains("MOBILE_PRESENCE_REGISTER_VACATION_NO_CHILDREN_CHOSEN", app.Run("tap toolbarRightBtnText"));
        app.Run("dialog ok");
        app.Run("tap childsSwitchSwitch");
        // The end date is five days ahead, sent as yyyy-MM-dd in the first interval.
        app.Pick("endTimePicker", DateTime.Today.AddDays(5).ToString("yyyy-MM-dd"));
        app.Run("type commentEditView Family trip");
        app.Run("tap toolbarRightBtnText");
        var vacation = TestApp.Backend.RequestsFor("calendar.addVacation").Single();
        Assert.Equal("201", vacation["childIds[]"]);
        Assert.Equal(DateTime.Today.AddDays(5).ToString("yyyy-MM-dd"), vacation["intervals[0][EndDate]"]);
        Assert.Equal("Family trip", vacation["comment"]);

        // The staff's winter-break request: Alma comes on its Monday, from 8 to 15:30.
        var request = app.Run("row absence_container_recycle_view 9");
        Assert.Contains("\"Winter break\"", request);
        // Its deadline lies ahead: no warning.
        Assert.DoesNotContain("OVER_DEADLINE_OR_NOT_ALLOWED_TO_EDIT_VACATION_REGISTRATION_TEXT", request);
        app.Run("tap toolbar_edit_cta");
        app.Run("tap ForcedRegisterVacationCellComingRadioButton");
        app.Pick("ForcedRegisterVacationCellStartDateEditor", "08:00");
        app.Pick("ForcedRegisterVacationCellEndDateEditor", "15:30");
        app.Run("tap toolbar_edit_cta");
        var answer = TestApp.Backend.RequestsFor("calendar.respondToVacationRegistrationRequest").Single();
        Assert.Equal("301", answer["vacationRegistrationResponseId"]);
        // Times picked as "08:00" and "15:30" are sent with '.'; the second day, left unanswered,
        // goes as not coming.
        Assert.Equal(("true", "08.00", "15.30", "false"), (answer["days[0][isComing]"], answer["days[0][EntryTime]"], answer["days[0][ExitTime]"], answer["days[1][isComing]"]));
    }

    [Fact]
    public void PickupResponsiblesAreListedDeletedAndAdded()
    {
        using var app = SignedInOnPresence();
        app.Run("menu COME_GO_PLANNING_TITLE");
        app.Run("tap parents_calendar_pick_up_responsible");
        var list = app.Run("row 0");
        Assert.Contains("#0 \"Gitte Berg (Mother)\"", list);
        Assert.Contains("#0 \"Grandma Inge\" [deleteImage]*", list);

        app.Run("tap deleteImage");
        Assert.DoesNotContain("Grandma Inge", app.Run("dialog ok"));
        // Grandma Inge is deleted as pickup suggestion 81.
        Assert.Equal("81", Last("presence.deletePickupResponsible", "presencePickupSuggestionId"));

        // A responsible without a name is refused; one for both children is sent.
        app.Run("tap hentningContainer_btnOpretNy");
        // Saving without a name is refused with the key
        // COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2.
        Assert.Contains("COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2", app.Run("tap toolbarRightTitle"));
        app.Run("type nameInputEditor Uncle Jens");
        app.Run("row childRV 1");
        app.Run("tap toolbarRightTitle");
        Assert.Equal("ComeGoPickupResponsibleChildDetailActivity", app.Top);
        var saved = TestApp.Backend.RequestsFor("presence.savePickupNames").Single();
        Assert.Equal("Uncle Jens", saved["pickupName"]);
        // After row 1 is chosen, both children, 201 and 202, are sent.
        Assert.Equal(new[] { "201", "202" }, saved.All("uniStudentIds[]"));
    }

    [Fact]
    public void TheDaysPickupTypeAndASpareTimeActivityAreChanged()
    {
        using var app = SignedInOnPresence();
        app.Run("menu COME_GO_PLANNING_TITLE");
        app.Run("tap parents_calendar_pick_up_and_arrival_times");
        app.Run("row 0");
        app.Run("row ComeGo_ViewTimes_RecyclerView 8");
        Assert.Contains("#2 \"COME_GO_ACTIVITY_SELF_DECIDE\"", app.Run("tap comeGoStatusTypeSelectableBoxContainer"));
        Assert.Contains("[comeGoStatusTypeValue] \"COME_GO_ACTIVITY_SELF_DECIDE\"", app.Run("row 2"));
        app.Run("tap mTvRightButton");
        // Self-decide keeps the day's end of 15.00 as its exit end time.
        Assert.Equal("15.00", Last("presence.updatePresenceTemplate", "presenceActivity[selfDecider][exitEndTime]"));
        Assert.Equal("SELF_DECIDER", Last("presence.updatePresenceTemplate", "presenceActivity[activityType]"));

        // Bo's football after school gets a new note and ends within the day's opening hours (an
        // activity is editable until it ends: 23.59 in the data; weekdays open 06.30-17.00).
        app.Run("back");
        app.Run("back");
        app.Run("menu PRESENCE_DAILY_OVERVIEW_TAB");
        app.Run("tap dailyOverviewItem_spareActivityAndCommentContainer_ll");
        Assert.Contains("[toTimePicker]* \"23.59\"", app.Run("dialog EDIT_SPARE_TIME_ACTIVITY_TEXT"));
        app.Run("type commentEditText Football match");
        app.Run("tap toTimePicker");
        app.Run("type 23:59 16:00");
        app.Run("dialog ok");
        app.Run("tap toolbarRightButton");
        var day = TestApp.Backend.RequestsFor("presence.updatePresenceTemplate").Last();
        // Spare-time times are sent with ':', unlike the '.' of the template's pickup times.
        Assert.Equal(("202", "Football match", "14:00", "16:00"), (day["institutionProfileId"], day["spareTimeActivity[comment]"], day["spareTimeActivity[startDate]"], day["spareTimeActivity[endDate]"]));
    }
}
