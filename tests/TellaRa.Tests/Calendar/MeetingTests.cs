using TellaRa.Tests.App;
using TellaRa.Tests.ComeGo;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class MeetingTests
{
    [Fact]
    public void AGuardianBooksAFreeSlotOfAMeetingFromItsInvitation()
    {
        using var app = OpenCalendar("guardian.json");

        app.Run("tap tvNotViewMore");
        // tvNotViewMore opens the full notification list, whose row 0 is the meeting invitation.
        var meeting = app.Run("row lv_notifications 0");

        Assert.Contains("[Calendar_tvMeetingTitle] \"Skole-hjem-samtale 3.A\"", meeting);
        Assert.Contains("#2 \"14.30 - 15.00\" \"Ida Holm (3.A)\"", meeting);
        app.Run("row rcv_response_time_slot 1");
        var booked = app.Run("tap CALENDAR_BUTTON_SAVE");

        var answer = Assert.Single(TestApp.Backend.RequestsFor("calendar.respondToTimeSlotEvent"));
        // The request names the slot by its id, 701, and by its timeSlotIndex, 0, together with
        // the child it concerns, 201.
        Assert.Equal(("603", "701", "0", "201"), (answer["eventId"], answer["timeSlotId"], answer["timeSlotIndex"], answer["concerningInstProfileId"]));
        Assert.Contains("SUCCESS_TOAST_RESPOND_CONVERSATION_MEETING", booked);
    }

    [Fact]
    public void TheOrganiserAddsASlotToHerMeetingOnceTheEmptyOneIsRefusedAndSavesIt()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);
        // Row 8 of the employee's list is the meeting, event 603.
        app.Run("row recyclerviewEvent 8");
        app.Run("tap Toolbar_MoreOptionsButton");
        var form = app.Run("row MoreOptionsDropdownRecyclerView 0");
        Assert.Contains("\"14.00\" \"CALENDAR_LABEL_MEETING_TO_TIME\" \"16.00\"", form);
        Assert.Contains("\"Lokale 12 (Nordby Skole)\"", form);
        Assert.Contains("[editMeetingDescription] field \"Vælg en tid til samtalen om Almas trivsel.\"", form);

        app.Run("tap editMeetingAddTimeslot");
        // A slot that has just been added has no date or times yet, so saving it is refused with
        // an alert and nothing is sent.
        Assert.Contains("CALENDAR_ALERT_INVALID_TIMESLOT", app.Run("tap btnToolbarSave"));
        app.Run("dialog ok");
        Assert.Empty(TestApp.Backend.RequestsFor("calendar.updateTimeSlotEvent"));

        // The #1 editors belong to the new slot; #0 is the existing slot 701.
        app.Pick("dtpDateTimeDateEditor#1", Day(4).ToString("yyyy-MM-dd"));
        app.Pick("dtpDateTimeStartTimeEditor#1", "09:00");
        app.Pick("dtpDateTimeEndTimeEditor#1", "11:00");
        app.Run("type autoCompleteEditText#1 Biblioteket");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("FREE_TEXT_HEADER")), app.Screen);
        // The suggestions show a free-text header, and tapping the typed text keeps "Biblioteket"
        // as free text rather than a known resource.
        app.Run("tap \"Biblioteket\"");
        app.Run("tap btnToolbarSave");
        // Saving asks for confirmation before the update is sent.
        app.Run("dialog positive");

        var update = Assert.Single(TestApp.Backend.RequestsFor("calendar.updateTimeSlotEvent"));
        // The existing slot is sent again with its id and its resource id, 901. The new slot
        // follows at index 1 with its place as text instead of an id.
        Assert.Equal(("603", "701", "901"), (update["eventId"], update["timeSlots[0][id]"], update["timeSlots[0][primaryResourceId]"]));
        Assert.StartsWith(Day(4).ToString("yyyy-MM-dd") + "T09:00:00", update["timeSlots[1][startDate]"]);
        Assert.StartsWith(Day(4).ToString("yyyy-MM-dd") + "T11:00:00", update["timeSlots[1][endDate]"]);
        Assert.Equal("Biblioteket", update["timeSlots[1][primaryResourceText]"]);
        // After saving, the meeting's own screen is on top again.
        Assert.Equal("RespondConversationMeetingActivity", app.Top);
    }
}
