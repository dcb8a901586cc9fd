using System;
using System.Threading.Tasks;

namespace TellaRa.Services.CrossPlatform
{
    /// <summary>
    /// Notification permission on each platform.
    /// </summary>
    public interface ICrossPlatformNotificationPermissionService
    {
        /// <summary>
        /// Shows the prompt only when the user has already denied permission.
        /// </summary>
        void DisplaySystemSettingsPromptIfUserDeniedNotificationPermission();

        Task<bool> IsOSNotificationPermissionAllowed();

        /// <summary>
        /// Requests access to be able to use remote notifications
        /// </summary>
        void RequestRemoteNotificationsAccess(Action<bool, PlatformError> completionHandler);
    }
}
