using TellaRa.Tests.App;

namespace TellaRa.Tests.Community;

/// <summary>The overview tab's posts: list, filter, post page, writing, editing, reporting and deleting.</summary>
public class PostsTests
{
    private static TestApp SignedIn()
    {
        var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("wait 1000");
        return app;
    }

    [Fact]
    public void TheListShowsThePostsTheFilterAsksForImportantOnesAndAPostOpensWithItsTextAuthorAndAttachmentsAndIsReported()
    {
        using var app = SignedIn();
        Assert.Contains("\"Forældremøde i 3.A\"", app.Screen);

        app.Run("tap FilterButton");
        app.Run("row FilterFilterListView 3");
        var important = app.Run("wait 1500");
        Assert.Contains("[FilterButton]* \"POSTS_FILTER_IMPORTANT\"", important);
        Assert.DoesNotContain("Forældremøde i 3.A", important);
        Assert.Equal("true", TestApp.Backend.RequestsFor("posts.getAllPosts").Last()["isImportant"]);

        var post = app.Run("tap \"Udflugt til skoven\"");
        Assert.Equal("ViewPostActivity", app.Top);
        Assert.Contains("[creator] \"Lise Lærer\"", post);
        Assert.Contains("\"Husk gummistøvler og madpakke på fredag.\"", post);
        Assert.Contains("\"Pakkeliste.pdf\"", post);

        // The menu and its report choice share a guard against double taps, so the user takes a second.
        app.Run("tap dropDownMenuBtn");
        app.Run("wait 1000");
        app.Run("row rvMoreOptions 0");
        app.Run("type reportedReason Opslaget er forkert");
        app.Run("tap sendBtn");
        var report = Assert.Single(TestApp.Backend.RequestsFor("posts.reportPost"));
        Assert.Equal("101", report["id"]);
        Assert.Equal("Opslaget er forkert", report["reportReason"]);
        Assert.Equal("MainActivity", app.Top);
    }

    [Fact]
    public void AnEmptyTitleIsRefusedAndANewPostAndAnEditedOneAreSentWithWhatWasTyped()
    {
        using var app = SignedIn();
        app.Run("tap CreateButton");
        app.Run("dialog home_layout");
        Assert.Contains("\"POSTS_VALIDATION_SUBJECT_REQUIRED\"", app.Run("tap sendBtn"));
        Assert.Empty(TestApp.Backend.RequestsFor("posts.createPost"));

        app.Run("tap autoCompleteTextField");
        app.Run("type textSearch 3.A");
        app.Run("wait 1500");
        app.Run("row suggestion_list_recyclerView 1");
        app.Run("tap add_c4k_pin_activity_toolbar_continueButton");
        app.Run("type post_subject Bagedag");
        app.Run("type aulaEditEmpty Vi bager boller");
        app.Run("tap sendBtn");
        var created = Assert.Single(TestApp.Backend.RequestsFor("posts.createPost"));
        Assert.Equal(("Bagedag", "Vi bager boller", "301", "101001"),
            (created["title"], created["content"], created["sharedWithGroups[0][groupId]"], created["institutionCode"]));
        Assert.Equal("MainActivity", app.Top);

        app.Run("tap post_list_cell_edit_action_btn");
        Assert.Equal("EditPostActivity", app.Top);
        app.Run("type post_subject Forældremøde flyttet");
        app.Run("tap sendBtn");
        var edited = Assert.Single(TestApp.Backend.RequestsFor("posts.updatePost"));
        Assert.Equal(("102", "Forældremøde flyttet"), (edited["id"], edited["title"]));
    }

    [Fact]
    public void AnOwnPostIsDeletedAndTheNotificationListOpensThePostOfAFailedFileScan()
    {
        using var app = SignedIn();
        app.Run("tap post_list_cell_delete_action_btn");
        var list = app.Run("dialog customDialogConfirmBtn");
        Assert.Equal("102", Assert.Single(TestApp.Backend.RequestsFor("posts.deletePost"))["id"]);
        Assert.DoesNotContain("Forældremøde i 3.A", list);

        app.Run("tap aula_moreThan3NotificationsContainer");
        Assert.Equal("PostsAllNotificationActivity", app.Top);
        var post = app.Run("row rv_notifications 0");
        Assert.Equal("ViewPostActivity", app.Top);
        Assert.Contains("[ad_title] \"Udflugt til skoven\"", post);
    }
}
