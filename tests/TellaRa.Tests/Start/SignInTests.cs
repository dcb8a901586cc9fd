/*
 * Checks sign-in on the simulated phone: a guardian's module tabs, token and profile role, logging
 * out from the PIN screen, a refused sign-in, and an employee directed to the staff app.
 */
using TellaRa.Tests.App;

namespace TellaRa.Tests.Start;

public class SignInTests
{
    [Fact]
    public void GuardianSignsInToTheModuleTabsOfTheDataAndLogsOutFromThePinScreen()
    {
        using var app = TestApp.Start("Start/guardian.json");
        Assert.Contains("[loginGuardianBtnText] \"PARENT\"", app.Screen);

        var main = app.SignIn().Screen;

        // The tabs follow the test data: four modules shown and Documents absent.
        foreach (var shown in new[] { "\"Overview\"", "\"Messages\"", "\"Calendar\"", "\"Gallery\"" }) Assert.Contains(shown, main);
        Assert.DoesNotContain("\"Documents\"", main);
        var token = Assert.Single(TestApp.Backend.Requests, r => r.Path.EndsWith("token.php"));
        Assert.Equal("tellara-private-level3", token["client_id"]);
        Assert.Equal("guardian", Assert.Single(TestApp.Backend.RequestsFor("profiles.getProfileContext"))["portalrole"]);

        // After a restart, the PIN screen offers logout.
        Assert.Contains("[btnLogin]* \"PROFILE_LOG_OUT_TEXT\"", app.Run("restart"));
        app.Run("tap btnLogin");
        app.Run("dialog positive");
        Assert.Equal("LoginActivity", app.Top);
        // Skip(1) leaves one, so exactly two unregister requests were sent.
        Assert.Single(TestApp.Backend.RequestsFor("notifications.unregisterDevice").Skip(1));
    }

    [Fact]
    public void RefusedSignInShowsTheErrorAndStaysOnTheLoginScreen()
    {
        using var app = TestApp.Start("Start/refused.json");

        var screen = app.Run("tap loginGuardianBtn");

        Assert.Contains("MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR", screen);
        Assert.Equal("LoginActivity", app.Top);
        Assert.DoesNotContain(TestApp.Backend.Requests, r => r.Path.EndsWith("token.php"));
    }

    [Fact]
    public void EmployeeSignsInToTheStaffAppAndIsSentToItFromThePrivateApp()
    {
        // The staff app session is disposed before the private app starts on the same data.
        using (var staff = TestApp.Start("Start/employee.json", staffApp: true).SignIn())
            Assert.Equal("employee", Assert.Single(TestApp.Backend.RequestsFor("profiles.getProfileContext"))["portalrole"]);

        using var app = TestApp.Start("Start/employee.json");
        Assert.Contains("MOBILE_LOGIN_WRONG_PROFILE_ROLE_EMPLOYEE", app.Run("tap loginGuardianBtn"));
        // The private app refuses the employee before fetching the profile context.
        Assert.Empty(TestApp.Backend.RequestsFor("profiles.getProfileContext"));
    }
}
