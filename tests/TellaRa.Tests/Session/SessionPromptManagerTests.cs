using TellaRa.Services.Singleton;

namespace TellaRa.Tests.Session;

public class SessionPromptManagerTests
{
    [Fact]
    public async Task SessionEndsAfterTimeoutWithoutActivityAndActivityRenewsIt()
    {
        var timeout = SessionPromptManager.SessionTimeout;
        try
        {
            SessionPromptManager.SessionTimeout = TimeSpan.FromMilliseconds(2000);
            SessionPromptManager.SetLastActiveAndClearAllLocalStorageTimeValues();
            Assert.True(SessionPromptManager.IsSessionStillActiveForPinLogin());

            await Task.Delay(1200);
            SessionPromptManager.SetLastActive();
            await Task.Delay(1200);
            Assert.True(SessionPromptManager.IsSessionStillActiveForPinLogin());

            SessionPromptManager.SaveLastActiveBeforeMovedToBackground();
            await Task.Delay(2500);
            SessionPromptManager.RecalculateCountingThreadOnMovedToForeground();
            Assert.False(SessionPromptManager.IsSessionStillActiveForPinLogin());
        }
        finally
        {
            SessionPromptManager.SessionTimeout = timeout;
            SessionPromptManager.DismissTheCurrentCountingThread();
        }
    }
}
