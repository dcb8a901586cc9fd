using System.Threading.Tasks;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Tells whoever waits for the signed-in app (a tapped notification, an e-mail link) that the
    /// sign-in ended: true once the first screen after it was drawn, false when it was given up.
    /// </summary>
    public static class LoginFinishedMessagingCenter
    {
        private const string LoginAndInitialRenderingFinishedKey = "LoginAndInitialRenderingFinishedKey";

        public static void NotifyLoginAndInitialRenderingFinished(object sender, bool finished)
        {
            MessagingCenter.Send<object, bool>(sender, LoginAndInitialRenderingFinishedKey, finished);
        }

        /// <summary>
        /// Waits for the next notice and gives back whether the sign-in finished.
        /// </summary>
        public static Task<bool> IsLoginAndInitialRenderingFinishedAsync(object subscriber)
        {
            var result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            MessagingCenter.Subscribe<object, bool>(subscriber, LoginAndInitialRenderingFinishedKey, (sender, finished) =>
            {
                MessagingCenter.Unsubscribe<object, bool>(subscriber, LoginAndInitialRenderingFinishedKey);
                result.TrySetResult(finished);
            });
            return result.Task;
        }
    }
}
