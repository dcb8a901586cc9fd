using Firebase.Messaging;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Session;

public class NotificationsTests
{
    [Fact]
    public void BadgesAndTheOverviewListComeFromTheDataAndAnItemOpensOrIsCleared()
    {
        using var app = TestApp.Start("Session/guardian.json").SignIn();
        var registration = Assert.Single(TestApp.Backend.RequestsFor("notifications.registerDevice"));
        Assert.False(string.IsNullOrEmpty(registration["pushNotificationToken"]));
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("2")), app.Screen);
        Assert.Matches("\"1\"\\s+\"Overview\"\\s+\"2\"\\s+\"Messages\"\\s+\"1\"\\s+\"Calendar\"\\s+\"1\"\\s+\"Gallery\"", app.Screen);

        var list = app.Run("tap aula_moreThan3NotificationsContainer");
        Assert.Contains("[rv_notifications] list (4 rows)", list);
        Assert.Contains("#1 \"NOTIFICATION_INVITATION Forældremøde\"", list);

        Assert.Contains("list (3 rows)", app.Run("row 3"));
        var cleared = Assert.Single(TestApp.Backend.RequestsFor("notifications.deleteNotifications"));
        Assert.Equal("n-msg-3", cleared["notifications[0][notificationId]"]);

        app.Run("row 0");
        Assert.True(app.Phone.WaitFor(() => app.Top == "MasterDataActivity"), app.Screen);
    }

    [Fact]
    public void APushAboutANewPostThatArrivesWhileTheAppIsOpenReloadsThePosts()
    {
        using var app = TestApp.Start("Session/guardian.json").SignIn();
        app.Phone.WaitIdle();
        var loads = TestApp.Backend.RequestsFor("posts.getAllPosts").Count;

        FirebaseMessaging.DeliverPush(new Dictionary<string, string> { ["elementId"] = "501", ["type"] = "PostSharedWithMeNotification" });

        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("posts.getAllPosts").Count > loads), app.Screen);
    }
}
