using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Gms.Extensions;
using CommonServiceLocator;
using TellaRa.Models.RemoteNotifications;
using TellaRa.Services.CrossPlatform;
using Microsoft.Maui.Devices;
using Activity = Android.App.Activity;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CrossPlatformServices.ConfigureDeviceService
{
    public class DroidConfigureDeviceService : IConfigureDeviceService
    {
        Activity _currentActivity => MainApplication.CurrentActivity;
        /// <summary>
        /// Resolved on every access from the current activity, so each read repeats the package
        /// manager query and fails if no activity is current.
        /// </summary>
        PackageInfo _packageInfo => _currentActivity.PackageManager.GetPackageInfo(_currentActivity.PackageName, PackageInfoFlags.MetaData);

        /// <summary>
        /// For Android this is the versionCode specified inside AndroidManifest.xml file.
        /// </summary>
        /// <returns></returns>
        public string CurrentBuildNumber()
        {
            try
            {
                // An empty string results when the package info is null, and GetGenericBuildNumber
                // turns that into an empty string rather than null.
                var droidBuildNumber = $"{_packageInfo?.VersionCode}";
                // Any exception while reading the package info is swallowed and reported as null,
                // which CurrentBuildInformation shows as "-Unknown".
                return GetGenericBuildNumber(droidBuildNumber);
            }
            catch {}
            return null;
        }

        /// <summary>
        /// The versionName specified inside AndroidManifest.xml
        /// </summary>
        /// <returns></returns>
        public string CurrentReleaseVersion()
        {
            try
            {
                // Yields null both when the package info is missing and when the lookup throws.
                return _packageInfo?.VersionName;
            }
            catch
            {
            }
            return null;
        }

        public string GetOSVersion()
        {
            return Microsoft.Maui.Devices.DeviceInfo.VersionString;
        }

        /// <summary>
        /// Returns a string with build information for the current app. Format: R#.#.#.# B#####
        /// </summary>
        /// <returns></returns>
        public string CurrentBuildInformation()
        {
            // Either part falls back to "-Unknown" on its own, so the output keeps the R and B
            // prefixes even when nothing could be read.
            var releaseVersion = CurrentReleaseVersion() ?? "-Unknown";
            var buildNumber = CurrentBuildNumber() ?? "-Unknown"; // 2.9.4.66 1521604482
            return $"R{releaseVersion} B{buildNumber}";
        }

        /// <summary>
        /// Because we have to increment the android version code by 200/300/400/500 to make it unique, wether it is emulator/production builds - 
        /// This extracts the incremental part of the build number or returns the unchanged one.
        /// </summary>
        /// <param name="droidBuildNumber"></param>
        /// <returns></returns>
        public static string GetGenericBuildNumber(string droidBuildNumber)
        {
            if (string.IsNullOrWhiteSpace(droidBuildNumber))
                return "";
            string[] options = new string[4] { "200", "300", "400", "500" };

            //assumes that the build buildNumber never will reach 1.000.0000
            //if the length is < 6, it cannot be a valid buildNumber, hence a package-flag
            if (droidBuildNumber.Length < 6 || !options.Contains(droidBuildNumber.Substring(0,3)))
                //if the buildNumber is not on the form of 2XX.XXXX or 3XX.XXXX or 4XX.XXXX or 5XX.XXXX it is not a valid droid version code buildNumber at all
                return droidBuildNumber;
            
            //Extract only the incremental number (XXXX)
            return droidBuildNumber.Substring(3);
        }

        /// <summary>
        /// Collect info about current device
        /// </summary>
        public async Task<ConfigureDeviceModel> GetDeviceModel()
        {
            // Waits for the notification permission check before fetching the push token, so both
            // are read during the same call.
            var hasDeviceNotificationsEnabled = await ServiceLocator.Current.GetInstance<ICrossPlatformNotificationPermissionService>()
                                                                        .IsOSNotificationPermissionAllowed();
            var deviceId = GetDeviceId();
            // A null token is stored as an empty string so the model never carries a null token.
            var token = (string) await global::Firebase.Messaging.FirebaseMessaging.Instance.GetToken();
            var model = new ConfigureDeviceModel
            {
                CurrentToken = token ?? string.Empty,
                DeviceAccessGranted = hasDeviceNotificationsEnabled,
                DeviceDescription = GetDeviceDescription(),
                DeviceId = deviceId,
                Platform = Enums.Platform.Android
            };

            return model;
        }

        /// <summary>
        /// Generate unique id from device hardware information, see DeviceUtils.GetDeviceId(?) 
        /// </summary>
        public string GetDeviceId()
        {
            // The id is derived through the device settings store resolved from the service
            // locator, so that registration must exist before this is called.
            return DeviceUtils.GetDeviceId(ServiceLocator.Current.GetInstance<SQLiteData.Interfaces.ISQliteDeviceSettingsManager>());
        }
        public string GetDeviceDescription()
        {
            try
            {
                // Any failure while describing the device yields a fixed fallback text instead of
                // an exception.
                return DeviceUtils.GetDeviceDescription();
            }
            catch
            {
                return "Ukendt enhed (Kunne ikke hente beskrivelse)";
            }
        }
        public void NotifyNavigateToPincodeScreen()
        {
            // The caller name is passed so the navigation request can be traced to this service.
            MainApplication.NavigateToLoginWithPinActivity(nameof(DroidConfigureDeviceService) + "." + nameof(NotifyNavigateToPincodeScreen));
        }
    }
}
