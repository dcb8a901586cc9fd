using TellaRa.Tests.App;

namespace TellaRa.Tests.Community;

/// <summary>The comments of a post: listed with "load more", added, deleted and reported.</summary>
public class CommentsTests
{
    private static TestApp OnTheComments()
    {
        var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("wait 1000");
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
        Assert.DoesNotContain("Det glæder vi os til.", comments);
        Assert.Contains("[imgSendAttachedFile]* \"MESSAGE_SEND_BUTTON\" (disabled)", comments);

        var older = app.Run("tap COMMENT_LOAD_MORE_COMMENT");
        Assert.Contains("\"Det glæder vi os til.\"", older);
        Assert.Equal("2", TestApp.Backend.RequestsFor("comments.getComments").Last()["startIndex"]);

        app.Run("type editMessage Vi tager regntøj med");
        var added = app.Run("tap imgSendAttachedFile");
        var sent = Assert.Single(TestApp.Backend.RequestsFor("comments.addComment"));
        Assert.Equal(("101", "Vi tager regntøj med", "100"), (sent["commentableItem[id]"], sent["content"], sent["creatorInstProfileId"]));
        Assert.Contains("\"Vi tager regntøj med\"", added);
    }

    [Fact]
    public void AnOwnCommentIsDeletedAndAnotherIsReportedWithItsReason()
    {
        using var app = OnTheComments();
        app.Run("tap moreActionsBtn");
        app.Run("menu COMMENTS_DELETE");
        Assert.Equal("701", Assert.Single(TestApp.Backend.RequestsFor("comments.deleteComment"))["commentId"]);

        app.Run("tap COMMENT_LOAD_MORE_COMMENT");
        app.Run("tap moreActionsBtn");
        app.Run("menu COMMENTS_REPORT");
        app.Run("type reportedReason Kommentaren er upassende");
        app.Run("tap sendBtn");
        var report = Assert.Single(TestApp.Backend.RequestsFor("comments.reportComment"));
        Assert.Equal(("698", "Kommentaren er upassende"), (report["Commentid"], report["reportReason"]));
        Assert.Equal("CommentsActivity", app.Top);
    }
}
