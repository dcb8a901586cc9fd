using System.Text.RegularExpressions;
using Android.App;
using TellaRa.Tests.App;
using static TellaRa.Tests.Calendar.CalendarData;

namespace TellaRa.Tests.Calendar;

public class VacationTests
{
    [Fact]
    public void TheEmployeeReadsTheAnswersToAVacationRequestAndMovesItsDeadlineAfterTheUnsavedChangeWarning()
    {
        using var app = OpenCalendar("employee.json", staffApp: true);

        // Row 11 of the employee's list is vacation request 610, and opening it fetches its
        // answers.
        var overview = app.Run("row recyclerviewEvent 11");

        Assert.Contains("[title] \"Juleferie tilmelding\"", overview);
        Assert.Contains("\"Ida Holm (3.A)\"", overview);
        Assert.Contains("[tvDescriptionValue] \"Giv besked om jeres barn kommer i juleferien.\"", overview);
        Assert.Contains("[RegistrationOverviewRecyclerView] list (4 rows)", overview);
        Assert.Equal("610", Assert.Single(TestApp.Backend.RequestsFor("calendar.getVacationRequestResponses"))["vacationRequestId"]);

        app.Run("tap llEditToolbar");
        app.Run("tap deadlineDateTimePicker");
        // The deadline is set straight on the date dialog, to tomorrow.
        app.Phone.OnMain(() => ((DatePickerDialog)Dialog.Showing.Last()).PerformDateSet(Day(1)));
        // Leaving with the deadline changed but unsaved brings the warning, and cancel stays in
        // the editor so the change can still be saved.
        Assert.Contains("CALENDAR_VACATION_REQUEST_EXIT_EDIT_WARNING", app.Run("back"));
        app.Run("dialog cancel");
        var saved = app.Run("tap toolbarSaveButtonContainer");

        var update = Assert.Single(TestApp.Backend.RequestsFor("calendar.updateVacationRequest"));
        // The new deadline is sent as a bare date.
        Assert.Equal(("610", Day(1).ToString("yyyy-MM-dd")), (update["id"], update["responseDeadline"]));
        Assert.Equal("VacationRegistrationOverviewActivity", app.Top);
        Assert.Contains("CALENDAR_REQUEST_VACATION_UPDATED_SUCCESS", saved);
    }

    [Fact]
    public void AVacationRequestsOpenDaysKeepTheirArrowBesideAClosedDayWhenTheListIsLoadedAgain()
    {
        // The first day of the request is a closed day.
        File.WriteAllText(TestApp.Data("Calendar/employee.closed.run.json"), File.ReadAllText(TestApp.Data("Calendar/employee.json"))
            .Replace("\"closedDays\": []", "\"closedDays\": [{\"id\": 1, \"startDate\": \"{{day+4}}T00:00:00\", \"endDate\": \"{{day+4}}T00:00:00\", \"name\": \"Lukkedag\"}]"));
        // The copy differs from employee.json only in its closedDays list and is written beside
        // the data files for this run.
        using var app = OpenCalendar("employee.closed.run.json", staffApp: true);
        app.Run("row recyclerviewEvent 11");
        app.Run("row RegistrationOverviewRecyclerView 2");
        // Opening a registration row and going back makes the overview load its answers a second
        // time.
        app.Run("back");
        // Waits for the second load so that the reloaded list is checked, not the first one; the
        // short wait then lets its rows bind.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("calendar.getVacationRequestResponses").Count == 2), app.Screen);
        app.Run("wait 500");

        // Only the closed day's row hides its forward arrow; the open days keep theirs.
        Assert.Single(Regex.Matches(app.Run("tree"), @"\[imageForwardArrow\] \(Gone\)"));
    }

    [Fact]
    public void AGuardianReadsTheVacationSheRegisteredForHerChildAndDeletesIt()
    {
        using var app = OpenCalendar("guardian.json");

        // Row 14 of the guardian's list is her registered vacation, 612.
        var details = app.Run("row recyclerviewEvent 14");

        Assert.Contains("[vacationConcerning] \"PRESENCE_VACATION_DETAIL_CONSERNING Gitte Berg (Mor til Bo Berg)\"", details);
        Assert.Contains("[rlDelete]*", details);
        Assert.Contains("PRESENCE_VACATION_DELETE_WARNING_DESCRIPTION", app.Run("tap rlDelete"));
        // Confirming with YES sends the deletion.
        app.Run("dialog YES");

        // A registered vacation is deleted through the same deleteEvent call as an event.
        Assert.Equal("612", Assert.Single(TestApp.Backend.RequestsFor("calendar.deleteEvent"))["eventId"]);
        Assert.Equal("MainActivity", app.Top);
    }

    [Fact]
    public void AGuardianAnswersAVacationRequestForHerChildFromItsNotificationOnceEveryDayHasAnAnswer()
    {
        using var app = OpenCalendar("guardian.json");
        app.Run("tap tvNotViewMore");

        // Row 2 of the notifications is the request, and opening it fetches the registration
        // response 901.
        var request = app.Run("row lv_notifications 2");

        Assert.Contains("[body_fragment_general_title_txt] \"Juleferie tilmelding - Alma Berg\"", request);
        Assert.Equal("901", Assert.Single(TestApp.Backend.RequestsFor("presence.getVacationRegistrationResponse"))["vacationRegistrationResponseId"]);
        // The request's weekdays depend on today's weekday: where they fill a week, a whole-week row comes first.
        var first = request.Contains("CALENDAR_LABEL_EVENT_WHOLE_WEEK") ? 1 : 0;
        // Counts the rows with a coming button. With first past any whole-week row, indices first
        // to rows - 1 are the single days.
        var rows = request.Split("[ForcedRegisterVacationCellComingRadioButton]").Length - 1;
        app.Run($"tap ForcedRegisterVacationCellComingRadioButton#{first}");
        // Answering only the first day is refused until every day has an answer.
        Assert.Contains("COME_GO_REGISTER_VACATION_PLEASE_PICK_DECISION", app.Run("tap toolbar_edit_cta"));
        app.Run("dialog ok");
        app.Run($"tap ForcedRegisterVacationCellNotComingRadioButton#{first + 1}");
        // Marking day two as not coming and each later day as coming gives every day one answer.
        // For example, with a whole-week row and five buttons, #1 is coming, #2 not coming, and #3
        // and #4 coming.
        for (var row = first + 2; row < rows; row++) app.Run($"tap ForcedRegisterVacationCellComingRadioButton#{row}");
        app.Run("tap toolbar_edit_cta");

        var answer = Assert.Single(TestApp.Backend.RequestsFor("calendar.respondToVacationRegistrationRequest"));
        // The answer goes out for the child 201 under the registration response that was opened.
        Assert.Equal(("201", "901"), (answer["childId"], answer["vacationRegistrationResponseId"]));
    }
}
