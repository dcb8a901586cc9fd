/*
 * Opens a given URL in the device's native browser.
 */
namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformNativeUrlLauncherService
    {
        void LaunchUrlInNativeBrowser(string url);
    }
}
