using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Tests.App;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class MeetingTests
{
    [Fact]
    public void AGuardianBooksAFreeSlotOfAMeetingFromItsInvitation()
    {
        using var app = OpenCalendar("guardian.json");

        app.Run("tap tvNotViewMore");
        var meeting = app.Run("row lv_notifications 0");

        Assert.Contains("[Calendar_tvMeetingTitle] \"Skole-hjem-samtale 3.A\"", meeting);
        Assert.Contains("#2 \"14.30 - 15.00\" \"Ida Holm (3.A)\"", meeting);
        app.Run("row rcv_response_time_slot 1");
        var booked = app.Run("tap CALENDAR_BUTTON_SAVE");

        var answer = Assert.Single(TestApp.Backend.RequestsFor("calendar.respondToTimeSlotEvent"));
        Assert.Equal(("603", "701", "0", "201"), (answer["eventId"], answer["timeSlotId"], answer["timeSlotIndex"], answer["concerningInstProfileId"]));
        Assert.Contains("SUCCESS_TOAST_RESPOND_CONVERSATION_MEETING", booked);
    }

    [Fact]
    public void TheOrganiserAddsASlotToHerMeetingOnceTheEmptyOneIsRefusedAndSavesIt()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);
        app.Run("row recyclerviewEvent 8");
        app.Run("tap Toolbar_MoreOptionsButton");
        var form = app.Run("row MoreOptionsDropdownRecyclerView 0");
        Assert.Contains("\"14.00\" \"CALENDAR_LABEL_MEETING_TO_TIME\" \"16.00\"", form);
        Assert.Contains("\"Lokale 12 (Nordby Skole)\"", form);
        Assert.Contains("[editMeetingDescription] field \"Vælg en tid til samtalen om Almas trivsel.\"", form);

        app.Run("tap editMeetingAddTimeslot");
        Assert.Contains("CALENDAR_ALERT_INVALID_TIMESLOT", app.Run("tap btnToolbarSave"));
        app.Run("dialog ok");
        Assert.Empty(TestApp.Backend.RequestsFor("calendar.updateTimeSlotEvent"));

        TapInSlot(app, 1, "dtpDateTimeDateEditor");
        app.Phone.OnMain(() => ((DatePickerDialog)Dialog.Showing.Last()).PerformDateSet(Day(4)));
        TapInSlot(app, 1, "dtpDateTimeStartTimeEditor");
        app.Phone.OnMain(() => ((TimePickerDialog)Dialog.Showing.Last()).PerformTimeSet(9, 0));
        app.Run("screen");
        TapInSlot(app, 1, "dtpDateTimeEndTimeEditor");
        app.Phone.OnMain(() => ((TimePickerDialog)Dialog.Showing.Last()).PerformTimeSet(11, 0));
        app.Run("screen");
        app.Phone.OnMain(() =>
        {
            var location = Slot(1).FindViewById<EditText>(ResourceTable.IdOf("id", "autoCompleteEditText"));
            location.RequestFocus();
            location.Text = "Biblioteket";
            location.ClearFocus();
        });
        app.Run("tap btnToolbarSave");
        app.Run("dialog positive");

        var update = Assert.Single(TestApp.Backend.RequestsFor("calendar.updateTimeSlotEvent"));
        Assert.Equal(("603", "701", "901"), (update["eventId"], update["timeSlots[0][id]"], update["timeSlots[0][primaryResourceId]"]));
        Assert.StartsWith(Day(4).ToString("yyyy-MM-dd") + "T09:00:00", update["timeSlots[1][startDate]"]);
        Assert.StartsWith(Day(4).ToString("yyyy-MM-dd") + "T11:00:00", update["timeSlots[1][endDate]"]);
        Assert.Equal("Biblioteket", update["timeSlots[1][primaryResourceText]"]);
        Assert.Equal("RespondConversationMeetingActivity", app.Top);
    }

    /// <summary>The row of the meeting form's slot list.</summary>
    private static View Slot(int position)
    {
        var slots = ActivityStack.Current.FindViewById<RecyclerView>(ResourceTable.IdOf("id", "editMeetingTimeslots"));
        return slots.FindViewHolderForAdapterPosition(position).ItemView;
    }

    /// <summary>The user taps a field in the slot's row (the rows share their ids).</summary>
    private static void TapInSlot(TestApp app, int position, string id)
    {
        app.Phone.OnMain(() => Slot(position).FindViewById(ResourceTable.IdOf("id", id)).PerformClick());
        app.Run("screen");
    }
}
