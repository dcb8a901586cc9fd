using TellaRa.Tests.App;

namespace TellaRa.Tests.Community;

/// <summary>The global search that the profile bar opens.</summary>
public class GlobalSearchTests
{
    private static TestApp Searched(string text)
    {
        var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("tap profilebar_searching");
        Assert.Equal("GlobalSearchActivity", app.Top);
        app.Run("type etGlobalSearchField " + text);
        app.Run("tap btGlobalSearchSearch");
        return app;
    }

    [Fact]
    public void AQueryListsTheFacetsWithTheirCountsAndEachFacetsResultsInTheirRowsWhichOpenWhatTheyShow()
    {
        using var app = Searched("skov");
        var profiles = app.Screen;
        var search = TestApp.Backend.RequestsFor("search.findGeneric").Last();
        Assert.Equal(("skov", "Profile"), (search["text"], search["docType"]));
        Assert.Contains("#0 \"SEARCH_RESULT_TYPE_PROFILE (2)\"\n    #1 \"KH\" \"Karl Hansen (3.A) - Nordby Skole\"", profiles);
        Assert.Contains("\"GROUP_MUNICIPAL (1)\"", profiles);

        var posts = app.Run("tap \"SEARCH_RESULT_TYPE_POST (2)\"");
        Assert.Equal("Post", TestApp.Backend.RequestsFor("search.findGeneric").Last()["docType"]);
        Assert.Contains("\"Udflugt til skoven\" \"3. mar. 2025 08:00\" \"SEARCH_RESULT_MESSAGE_BY Lise Lærer\"", posts);
        Assert.DoesNotContain("Karl Hansen", posts);
        Assert.Contains("[ad_title] \"Udflugt til skoven\"", app.Run("tap \"Husk gummistøvler og madpakke på fredag.\""));
        app.Run("back");

        app.Run("tap \"SEARCH_RESULT_TYPE_THREAD_MESSAGE (2)\"");
        Assert.Contains("[tvThreadSubject] \"Skovtur\"", app.Run("tap \"Husk madpakke til skovturen\""));
        app.Run("back");

        app.Run("tap \"SEARCH_RESULT_TYPE_INTERNAL_SECURE_FILE (2)\"");
        app.Run("tap \"Handleplan\"");
        Assert.Equal("SecureDocumentDetailsActivity", app.Top);
        app.Run("back");

        var media = app.Run("tap \"SEARCH_RESULT_TYPE_MEDIA (2)\"");
        Assert.Contains("\"Bålet\"", media);
        app.Run("tap \"Bålet\"");
        Assert.Equal("MediaOverviewActivity", app.Top);
    }

    [Fact]
    public void AnEmptyQueryIsSentAndFindsNothingAndAGroupResultIsAppliedFor()
    {
        using var app = Searched("");
        Assert.Equal("", TestApp.Backend.RequestsFor("search.findGeneric").Last()["text"]);
        Assert.Contains("[rvGlobalSearchResults] list (0 rows)", app.Screen);

        app.Run("type etGlobalSearchField skak");
        app.Run("tap btGlobalSearchSearch");
        var groups = app.Run("tap \"GROUP_INSTITUTIONAL (2)\"");
        Assert.Contains("\"Skakklub\" \"Skak hver torsdag\" \"SEARCH_RESULT_APPLY_GROUP\"", groups);

        var applied = app.Run("tap SEARCH_RESULT_APPLY_GROUP");
        var join = Assert.Single(TestApp.Backend.RequestsFor("groups.joinOrLeaveGroup"));
        Assert.Equal(("304", "join", "100"), (join["groupId"], join["action"], join["institutionProfileIds[]"]));
        Assert.Contains("\"Skakklub\" \"Skak hver torsdag\" \"SEARCH_RESULT_CANCEL_GROUP_APPLICATION\"", applied);
    }
}
