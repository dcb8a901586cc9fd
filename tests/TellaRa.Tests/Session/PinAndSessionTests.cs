/*
 * Checks the PIN prompt after a restart, the forced update for an outdated app version, and that
 * an idle session asks for the PIN again until the user logs out.
 */
using TellaRa.Services.Singleton;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Session;

public class PinAndSessionTests
{
    [Fact]
    public void RestartAsksForThePinThatRefusesAWrongOneAndOpensTheMainPageWithTheRightOne()
    {
        using var app = TestApp.Start("Session/guardian.json").SignIn();

        // After sign-in, a restart lands on the PIN screen instead of the login screen.
        Assert.Contains("[et_pin]", app.Run("restart"));
        app.Run("type et_pin 111111");
        Assert.Contains("MOBILE_PIN_LOGIN_WRONG_PIN_DESCRIPTION", app.Run("tap btnEnterPin"));
        app.Run("tap customDialogConfirmBtn");
        app.Run("type et_pin 123456");
        app.Run("tap btnEnterPin");
        Assert.True(app.Phone.WaitFor(() => app.Top == "MainActivity"), app.Screen);
    }

    [Fact]
    public void AnAppVersionBelowTheMinimumOpensTheForcedUpdateWhoseButtonGoesToTheStore()
    {
        using var app = TestApp.Start("Session/outdated.json");

        Assert.Contains("FORCED_UPDATE_TEXT", app.Run("tap loginGuardianBtn"));
        Assert.Equal("ForceUpdateActivity", app.Top);
        // The update button leaves the app for the store listing.
        Assert.Contains("-- left the app: android.intent.action.VIEW market://details?id=com.calsavik.tellaraprivate", app.Run("tap updateAppButton"));
        // No authorize request was made, so sign-in never started.
        Assert.DoesNotContain(TestApp.Backend.Requests, r => r.Path.EndsWith("authorize.php"));
    }

    [Fact]
    public void ASessionWithoutActivityAsksForThePinThatKeepsItAndAsksAgainUntilTheUserLogsOut()
    {
        // The timeout is static, so it is saved here and restored in finally to keep it from
        // leaking into other tests.
        var timeout = SessionPromptManager.SessionTimeout;
        SessionPromptManager.SessionTimeout = TimeSpan.FromSeconds(4);
        try
        {
            using var app = TestApp.Start("Session/guardian.json").SignIn();

            // After four idle seconds, the PIN screen appears.
            Assert.True(app.Phone.WaitFor(() => app.Top == "LoginWithPinActivity"), app.Screen);
            app.Run("type et_pin 123456");
            app.Run("tap btnEnterPin");
            Assert.True(app.Phone.WaitFor(() => app.Top == "MainActivity"), app.Screen);

            // A further idle period asks again. Logging out from there returns to login.
            Assert.True(app.Phone.WaitFor(() => app.Top == "LoginWithPinActivity"), app.Screen);
            app.Run("tap btnLogin");
            app.Run("dialog positive");
            Assert.Equal("LoginActivity", app.Top);
        }
        finally
        {
            SessionPromptManager.SessionTimeout = timeout;
        }
    }
}
