using TellaRa.Tests.App;

namespace TellaRa.Tests.Start;

public class SignInTests
{
    [Fact]
    public void GuardianSignsInToTheMainPageWithTheModuleTabsOfTheData()
    {
        using var app = TestApp.Start("Start/guardian.json");
        Assert.Contains("[loginGuardianBtnText] \"PARENT\"", app.Screen);

        app.SignIn();

        var main = app.Screen;
        foreach (var shown in new[] { "\"Overview\"", "\"Messages\"", "\"Calendar\"", "\"Gallery\"" }) Assert.Contains(shown, main);
        Assert.DoesNotContain("\"Documents\"", main);
        var token = Assert.Single(TestApp.Backend.Requests, r => r.Path.EndsWith("token.php"));
        Assert.Equal("tellara-private-level3", token["client_id"]);
        Assert.Equal("guardian", Assert.Single(TestApp.Backend.RequestsFor("profiles.getProfileContext"))["portalrole"]);
    }
}
