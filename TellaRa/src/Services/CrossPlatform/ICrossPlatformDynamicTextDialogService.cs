/*
 * Shows an awaitable prompt that counts down from a given time span, and can dismiss it.
 */
using System;
using System.Threading.Tasks;

namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformDynamicTextDialogService
    {
        Task<bool> ShowWithCountDown(TimeSpan timeLeft);

        void DismissPrompt();
    }
}
