/*
 * Checks SessionPromptManager's timing directly. The session stays active while activity is
 * recorded within the timeout, and expires when the app stays in the background longer than the
 * timeout.
 */
using TellaRa.Services.Singleton;

namespace TellaRa.Tests.Session;

public class SessionPromptManagerTests
{
    [Fact]
    public async Task SessionEndsAfterTimeoutWithoutActivityAndActivityRenewsIt()
    {
        var timeout = SessionPromptManager.SessionTimeout;
        // No app asks for the PIN here: the session runs out as if sign-in were showing.
        var authenticating = SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress;
        SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = true;
        try
        {
            SessionPromptManager.SessionTimeout = TimeSpan.FromMilliseconds(2000);
            SessionPromptManager.SetLastActiveAndClearAllLocalStorageTimeValues();
            // Clearing the stored times and marking activity starts a fresh active session.
            Assert.True(SessionPromptManager.IsSessionStillActiveForPinLogin());

            await Task.Delay(1200);
            SessionPromptManager.SetLastActive();
            await Task.Delay(1200);
            // Only 1200 ms have passed since the renewal, under the 2000 ms timeout, although 2400
            // ms have passed in total.
            Assert.True(SessionPromptManager.IsSessionStillActiveForPinLogin());

            SessionPromptManager.SaveLastActiveBeforeMovedToBackground();
            await Task.Delay(2500);
            SessionPromptManager.RecalculateCountingThreadOnMovedToForeground();
            // 2500 ms in the background exceeds the 2000 ms timeout, so the session is
            // recalculated as expired on return.
            Assert.False(SessionPromptManager.IsSessionStillActiveForPinLogin());
        }
        finally
        {
            SessionPromptManager.SessionTimeout = timeout;
            SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = authenticating;
            // Stops the counting thread so it does not outlive this test.
            SessionPromptManager.DismissTheCurrentCountingThread();
        }
    }
}
