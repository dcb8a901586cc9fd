using Android.App;
using TellaRa.Tests.App;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class EventTests
{
    [Fact]
    public void AGuardianReadsAnEventAndAcceptsItAndDeclinesOneAcceptedBefore()
    {
        using var app = OpenCalendar("guardian.json");

        // Row 3 of the guardian's list holds the Skovtur event, id 601.
        var details = app.Run("row recyclerviewEvent 3");

        Assert.Contains("[tvEventTitle] \"Skovtur\"", details);
        Assert.Contains("08.30", details);
        Assert.Contains("\"Vi tager i skoven. Husk madpakke og regntøj.\"", details);
        Assert.Contains("CALENDAR_MISSING_RESPOND_TITLE (1)", details);
        app.Run("tap firstTimeResponseSingleEventButton");
        // Option 0 of the answer dialog is the one that the backend then records as "accepted".
        var answered = app.Run("dialog 0");

        var accept = Assert.Single(TestApp.Backend.RequestsFor("calendar.respondToSimpleEvent"));
        // Compares the answer, the event and the guardian's institution profile, 100, in one
        // assertion.
        Assert.Equal(("accepted", "601", "100"), (accept["responseType"], accept["eventId"], accept["institutionProfileId"]));
        Assert.Contains("MainActivity", answered);

        // Keeps the next row tap out of the second in which the calendar takes no further tap.
        app.Run("wait 1100");
        var accepted = app.Run("row recyclerviewEvent 5");
        Assert.Contains("[tvEventTitle] \"Forældremøde\"", accepted);
        Assert.Contains("[updateResponseDeclineButton]*", accepted);
        Assert.Contains("-- toast: \"SUCCESS_TOAST_INVITATIONS_DECLINED\"", app.Run("tap updateResponseDeclineButton"));
        // Uses Last rather than Single because the earlier accept is recorded under the same
        // method.
        var decline = TestApp.Backend.RequestsFor("calendar.respondToSimpleEvent").Last();
        Assert.Equal(("declined", "602"), (decline["responseType"], decline["eventId"]));
    }

    [Fact]
    public void AnEmployeeCreatesAnEventWithItsTimesAndInviteesOnceTheMissingTitleIsRefused()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);
        app.Run("tap btn_create_event");
        // The create button first offers what to create; layoutEventCreate picks a plain event.
        app.Run("tap layoutEventCreate");

        // The empty subject is refused in the app itself: the alert shows and no create request
        // reaches the backend.
        var refused = app.Run("tap btnToolbarSave");

        Assert.Contains("message: \"CALENDAR_CREATE_EVENT_SUBJECT_MISSING\"", refused);
        Assert.Empty(TestApp.Backend.RequestsFor("calendar.createSimpleEvent"));
        app.Run("dialog ok");
        app.Run("type eventEditFormSubject Bedsteforældredag");
        app.Run("tap eventEditFormStart");
        // Only the start is picked. The request's end, 11:00, is one hour after the picked 10:00,
        // filled in by the form.
        Pick(app, Day(3).AddHours(10));
        app.Run("type eventEditFormDescription Kom og se skolen.");
        // Tapping the private switch turns it on, which the request carries as "true".
        app.Run("tap eventEditFormPrivate");
        app.Run("tap autoCompleteTextField");
        app.Run("type textSearch Gitte");
        // Lets the suggestions for "Gitte" load before row 3, her entry, is picked.
        app.Run("wait 1000");
        app.Run("row suggestion_list_recyclerView 3");
        // The continue button returns to the form with the chosen invitee listed as its first row.
        var form = app.Run("tap add_c4k_pin_activity_toolbar_continueButton");
        Assert.Contains("#0 \"Gitte Berg (Alma Berg 3.A)\"", form);

        var saved = app.Run("tap btnToolbarSave");

        var create = Assert.Single(TestApp.Backend.RequestsFor("calendar.createSimpleEvent"));
        Assert.Equal(("Bedsteforældredag", "Kom og se skolen.", "true"), (create["title"], create["description"], create["private"]));
        Assert.StartsWith(Day(3).ToString("yyyy-MM-dd") + "T10:00:00", create["startDateTime"]);
        Assert.StartsWith(Day(3).ToString("yyyy-MM-dd") + "T11:00:00", create["endDateTime"]);
        // 100 is the institution profile of the invitee chosen above.
        Assert.Equal(new[] { "100" }, create.All("inviteeIds[]"));
        Assert.Equal("MainActivity", app.Top);
        Assert.Contains("SUCCESS_TOAST_EVENT_CREATE", saved);
    }

    [Fact]
    public void AnEmployeeEditsTheTitleOfAnEventAndDeletesIt()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);
        app.Run("row recyclerviewEvent 3");
        app.Run("tap btnMoreOptions");

        // Row 0 of the more-options menu opens the edit form, filled from the event.
        var form = app.Run("row rvMoreOptions 0");

        Assert.Contains("[eventEditFormSubject] field \"Skovtur\"", form);
        Assert.Contains("#2 \"Sara Dahl (Emil Dahl 3.A)\"", form);
        app.Run("type eventEditFormSubject Skovtur i Dyrehaven");
        Assert.Contains("SUCCESS_TOAST_EVENT_UPDATE", app.Run("tap btnToolbarSave"));
        var update = Assert.Single(TestApp.Backend.RequestsFor("calendar.updateSimpleEvent"));
        Assert.Equal(("Skovtur i Dyrehaven", "601"), (update["title"], update["eventId"]));
        // The form also sends fields that were not touched: the deadline as a bare date and all
        // three invitees.
        Assert.Equal(Day(1).ToString("yyyy-MM-dd"), update["responseDeadline"]);
        Assert.Equal(new[] { "100", "110", "120" }, update.All("inviteeIds[]"));

        app.Run("tap btnMoreOptions");
        // Row 1 is delete. It only asks first, and the positive answer is what sends deleteEvent.
        Assert.Contains("CALENDAR_ALERT_DELETE_EVENT_TEXT", app.Run("row rvMoreOptions 1"));
        app.Run("dialog positive");

        Assert.Equal("601", Assert.Single(TestApp.Backend.RequestsFor("calendar.deleteEvent"))["eventId"]);
        // After the deletion the app is back on the main page.
        Assert.Equal("MainActivity", app.Top);
    }

    [Fact]
    public void TheCreatorSendsAReminderToThoseWhoHaveNotAnsweredOnceTheEmptyMessageIsRefused()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);
        // In the employee's data, row 3 is the same Skovtur event, which this user created.
        app.Run("row recyclerviewEvent 3");

        // The reminder editor opens already holding a default message key.
        Assert.Contains("[aulaEditEmpty] field \"CALENDAR_SEND_EVENT_REMINDER_DEFAULT_MESSAGE\"", app.Run("tap btnCalendarSendReminder"));
        // The text becomes whitespace only, which the send button refuses like an empty message.
        app.Run("type aulaEditEmpty  ");
        Assert.Contains("\"MESSAGE_ALERT_MISSING_MESSAGE\"", app.Run("tap btnSendMessageIcon"));
        Assert.Empty(TestApp.Backend.RequestsFor("messaging.sendEventReminder"));
        app.Run("type aulaEditEmpty Husk at svare på invitationen til skovturen.");
        var sent = app.Run("tap btnSendMessageIcon");

        var reminder = Assert.Single(TestApp.Backend.RequestsFor("messaging.sendEventReminder"));
        Assert.Equal(("601", "Husk at svare på invitationen til skovturen."), (reminder["eventId"], reminder["message"]));
        // After sending, the user stays on the event's details.
        Assert.Equal("EventDetailsActivity", app.Top);
        Assert.Contains("CALENDAR_SEND_REMINDER_SUCCESS_TOAST", sent);
    }

    /// <summary>The user turns the date dialog's wheels to the day and taps OK, then the time dialog's to the hour.</summary>
    internal static string Pick(TestApp app, DateTime at)
    {
        // Dialog.Showing.Last() is the most recently opened dialog. Setting its date runs on the
        // app's main thread, as the dialog's own OK would.
        app.Phone.OnMain(() => ((DatePickerDialog)Dialog.Showing.Last()).PerformDateSet(at));
        // Reading the screen lets the app open the time dialog that follows the date, so the next
        // lookup finds it.
        app.Run("screen");
        app.Phone.OnMain(() => ((TimePickerDialog)Dialog.Showing.Last()).PerformTimeSet(at.Hour, at.Minute));
        return app.Run("screen");
    }
}
