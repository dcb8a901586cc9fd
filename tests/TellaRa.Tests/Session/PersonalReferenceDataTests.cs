/*
 * UI session tests for the staff app's personal reference data screen, signed in from
 * employee.json. Pick types into a search field, waits for the matching row and taps it, so a
 * group and then a question are chosen before submitting. Assertions check rows in the form
 * "#index name answer" and the parameters that TestApp.Backend recorded for each API method. The
 * second test adds the filtering sheet the way Android rebuilds it from its type name and checks
 * that the filter still reaches the backend.
 */
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Session;

public class PersonalReferenceDataTests
{
    [Fact]
    public void EmployeeChoosesAGroupAndAQuestionThenSortsAndFiltersTheAnswersAndOpensAChild()
    {
        // staffApp: true starts the employee app, which has the personal reference data menu
        // entry.
        using var app = TestApp.Start("Session/employee.json", staffApp: true).SignIn();
        app.Run("tap \"Personal reference data\"");
        Pick(app, "autoCompleteEditText 3", "3.A (Nordby Skole)");
        Pick(app, "viewOtherMasterDataQuestion e", "Må fotograferes");

        var answers = app.Run("tap viewOtherMasterDataSubmit");
        // A child without an answer shows the STAMKORT_NOT_ANSWERED_TEXT key in place of an
        // answer.
        Assert.Contains("#0 \"Carl Jensen (3.A)\" \"STAMKORT_NOT_ANSWERED_TEXT\"", answers);
        Assert.Contains("#1 \"Bo Berg (3.A)\" \"NO, Ingen billeder\"", answers);
        var request = Assert.Single(TestApp.Backend.RequestsFor("personalReferenceData.getPersonalReferenceDataAdditionalDataAnswer"));
        // The first fetch sends the chosen group 301, question 41 and the default filter "child".
        Assert.Equal(("301", "41", "child"), (request["groupId"], request["additionalDataId"], request["filter"]));

        app.Run("tap viewOtherMasterDataSortButton");
        // Sorting alphabetically moves Alma Berg to row 0.
        Assert.Contains("#0 \"Alma Berg (3.A)\" \"YES\"", app.Run("tap STAMKORT_SORT_BY_ALPHABLET"));
        app.Run("tap viewOtherMasterDataFilterButton");
        Assert.Contains("#1 \"Ole Jensen (Carl Jensen)\" \"STAMKORT_MISSING_RESPONSE_TEXT\"", app.Run("tap CONTACT_LIST_FILTER_GUARDIAN"));
        // Each filter change sends a new request, so the latest one carries "guardian".
        Assert.Equal("guardian", TestApp.Backend.RequestsFor("personalReferenceData.getPersonalReferenceDataAdditionalDataAnswer").Last()["filter"]);

        app.Run("tap viewOtherMasterDataFilterButton");
        app.Run("tap CONTACT_LIST_FILTER_ALL_CHILDREN");
        Assert.Contains("\"Telefon til afhentning\"", app.Run("row recycler_view 0"));
        // Opening row 0 loads that child's answers by institution profile id 201.
        Assert.Equal("201", TestApp.Backend.RequestsFor("profiles.getAdditionalDataResponsesByInstitutionProfileIds").Last()["institutionProfileIds[]"]);
    }

    [Fact]
    public void AFilterSheetThatAndroidBringsBackByItsTypeMakesWayAndTheAnswersStillFilter()
    {
        using var app = TestApp.Start("Session/employee.json", staffApp: true).SignIn();
        app.Run("tap \"Personal reference data\"");
        Pick(app, "autoCompleteEditText 3", "3.A (Nordby Skole)");
        Pick(app, "viewOtherMasterDataQuestion e", "Må fotograferes");
        app.Run("tap viewOtherMasterDataSubmit");
        // Android recreates a fragment from its type name alone, e.g. after the dark mode changed.
        app.Phone.OnMain(() => ((FragmentActivity)app.Phone.Top).SupportFragmentManager.BeginTransaction().Add(Droid.Resource.Id.viewOtherMasterDataSheet,
            Fragment.Instantiate(app.Phone.Top, typeof(ViewOtherMasterDataFilteringFragment).AssemblyQualifiedName)).Commit());

        // The filter button still works with the rebuilt sheet added on top.
        app.Run("tap viewOtherMasterDataFilterButton");
        app.Run("tap CONTACT_LIST_FILTER_GUARDIAN");
        Assert.Equal("guardian", TestApp.Backend.RequestsFor("personalReferenceData.getPersonalReferenceDataAdditionalDataAnswer").Last()["filter"]);
    }

    /// <summary>Types into a search field and taps the found row once the search has shown it.</summary>
    private static void Pick(TestApp app, string typing, string row)
    {
        app.Run("type " + typing);
        // The search results arrive asynchronously, so the test waits for the row; the screen dump
        // becomes the failure message.
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows(row)), app.Screen);
        app.Run("tap \"" + row + "\"");
    }
}
