using TellaRa.Tests.App;

namespace TellaRa.Tests.Community;

/// <summary>The comments of a post: listed with "load more", added, deleted and reported.</summary>
public class CommentsTests
{
    /// <summary>
    /// The data file can be swapped so a test can give the backend other answers.
    /// </summary>
    private static TestApp OnTheComments(string data = "Community/community.json")
    {
        var app = TestApp.Start(data).SignIn();
        app.Run("tap Overview");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("Udflugt til skoven")), app.Screen);
        app.Run("tap \"Udflugt til skoven\"");
        app.Run("tap Comments_Btn");
        Assert.Equal("CommentsActivity", app.Top);
        return app;
    }

    [Fact]
    public void TheCommentsAreListedOlderOnesLoadOnDemandAndATypedCommentIsSentAndShown()
    {
        using var app = OnTheComments();
        var comments = app.Screen;
        Assert.Contains("\"Tak for beskeden!\"", comments);
        // The older comment is not part of the first page.
        Assert.DoesNotContain("Det glæder vi os til.", comments);
        // The send button stays disabled while nothing is typed.
        Assert.Contains("[imgSendAttachedFile]* \"MESSAGE_SEND_BUTTON\" (disabled)", comments);

        var older = app.Run("tap COMMENT_LOAD_MORE_COMMENT");
        Assert.Contains("\"Det glæder vi os til.\"", older);
        // The second fetch starts at index 2, after the first page.
        Assert.Equal("2", TestApp.Backend.RequestsFor("comments.getComments").Last()["startIndex"]);

        app.Run("type editMessage Vi tager regntøj med");
        var added = app.Run("tap imgSendAttachedFile");
        var sent = Assert.Single(TestApp.Backend.RequestsFor("comments.addComment"));
        // 101 is the post. 100 is the creator's institution profile, the same id the group join
        // sends.
        Assert.Equal(("101", "Vi tager regntøj med", "100"), (sent["commentableItem[id]"], sent["content"], sent["creatorInstProfileId"]));
        Assert.Contains("\"Vi tager regntøj med\"", added);
    }

    [Fact]
    public void ACommentTheServerRefusesKeepsItsTextAndTheSendButtonForAnotherTry()
    {
        // Copies the shared data, makes addComment answer with a 500 status, and writes the copy
        // to its own file. The shared file stays untouched for the other tests.
        var data = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(TestApp.Data("Community/community.json")));
        data["methods"]["comments.addComment"] = Newtonsoft.Json.Linq.JObject.Parse("{\"$status\": {\"code\": 500, \"httpCode\": 500, \"message\": \"failed\"}}");
        File.WriteAllText(TestApp.Data("Community/community.run.json"), data.ToString());
        using var app = OnTheComments("Community/community.run.json");
        app.Run("type editMessage Vi tager regntøj med");
        Assert.Contains("MOBILE_GENERIC_ERROR_MESSAGE", app.Run("tap imgSendAttachedFile"));
        var refused = app.Run("dialog ok");
        // Only the single failed attempt reaches the backend; nothing is retried on its own.
        Assert.Single(TestApp.Backend.RequestsFor("comments.addComment"));
        Assert.Contains("\"Vi tager regntøj med\"", refused);
        // The negative lookahead requires the send button to be present without the disabled mark.
        Assert.Matches("\\[imgSendAttachedFile\\]\\* \"MESSAGE_SEND_BUTTON\"(?! \\(disabled\\))", refused);
    }

    [Fact]
    public void AnOwnCommentIsDeletedAndAnotherIsReportedWithItsReason()
    {
        using var app = OnTheComments();
        // The first more-actions button belongs to the user's own comment 701.
        app.Run("tap moreActionsBtn");
        app.Run("menu COMMENTS_DELETE");
        Assert.Equal("701", Assert.Single(TestApp.Backend.RequestsFor("comments.deleteComment"))["commentId"]);

        app.Run("tap COMMENT_LOAD_MORE_COMMENT");
        // After the older comments load, the first more-actions button belongs to comment 698.
        app.Run("tap moreActionsBtn");
        app.Run("menu COMMENTS_REPORT");
        app.Run("type reportedReason Kommentaren er upassende");
        app.Run("tap sendBtn");
        var report = Assert.Single(TestApp.Backend.RequestsFor("comments.reportComment"));
        // The request key is spelled "Commentid" with that casing.
        Assert.Equal(("698", "Kommentaren er upassende"), (report["Commentid"], report["reportReason"]));
        // After reporting, the user stays on the comments.
        Assert.Equal("CommentsActivity", app.Top);
    }

    [Fact]
    public void AMediaItemsCommentsOpenFromItsCommentButtonAndACommentOnItIsSent()
    {
        using var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("tap profilebar_searching");
        app.Run("type etGlobalSearchField skov");
        app.Run("tap btGlobalSearchSearch");
        app.Run("tap \"SEARCH_RESULT_TYPE_MEDIA (2)\"");
        Assert.Contains("[Number_of_Comments_Text] \"1 COMMENT_SINGULAR\"", app.Run("tap \"Skoven\""));

        var comments = app.Run("tap Comments_Btn");
        var asked = TestApp.Backend.RequestsFor("comments.getComments").Last();
        // Media comments are asked for by parent type and id, not by a post id.
        Assert.Equal(("Media", "502"), (asked["parentType"], asked["parentId"]));
        // "Hvem tog det?" must be listed above "Sikke et flot billede".
        Assert.True(comments.IndexOf("Hvem tog det?") < comments.IndexOf("Sikke et flot billede"), comments);

        app.Run("type editMessage Flot lys");
        Assert.Contains("\"Flot lys\"", app.Run("tap imgSendAttachedFile"));
        var sent = Assert.Single(TestApp.Backend.RequestsFor("comments.addComment"));
        Assert.Equal(("Media", "502", "Flot lys"), (sent["commentableItem[type]"], sent["commentableItem[id]"], sent["content"]));
    }
}
