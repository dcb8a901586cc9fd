/*
 * Gives shared code the device and build details it reads, plus a notification to go to the
 * pincode screen. Every call is synchronous except fetching the device model.
 */
using System.Threading.Tasks;
using TellaRa.Models.RemoteNotifications;

namespace TellaRa.Services.CrossPlatform
{
    public interface IConfigureDeviceService
    {
        string GetDeviceDescription();

        string GetDeviceId();

        string GetOSVersion();

        string CurrentBuildInformation();

        string CurrentBuildNumber();

        string CurrentReleaseVersion();

        void NotifyNavigateToPincodeScreen();
        Task<ConfigureDeviceModel> GetDeviceModel();
    }
}
