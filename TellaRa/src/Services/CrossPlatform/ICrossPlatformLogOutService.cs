/*
 * Platform hooks for logging out, resetting profile manager data, forcing a logout that keeps user
 * data, and opening a maintenance page.
 */
namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformLogOutService
    {
        void LogOut();

        void ResetPlatformSpecificProfileManagerData();

        void ForceLogOutWithoutClearingUserData();
        void OpenMaintenancePage(string url);
    }
}
