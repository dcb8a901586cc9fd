using System;
using Android.App;
using Android.Content;
using Android.OS;
using TellaRa.Enums;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.CrossPlatformServices.DeviceInfo
{
    /// <summary>
    /// The Android device and the installed app as the core sees them.
    /// </summary>
    public class DeviceInfoImplementation : IDeviceInfo
    {
        private const string PreferencesName = "device_info";
        private const string AppIdKey = "app_id";

        private static Context Context => Application.Context;

        /// <summary>
        /// A GUID made once and kept in the app's preferences, or the device's Android id when asked
        /// for; prefix and suffix are put around it.
        /// </summary>
        public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
        {
            string id;
            if (usingPhoneId)
            {
                id = Id;
            }
            else
            {
                // Kept in private preferences, the id stays the same across launches until the
                // app's data is cleared.
                var preferences = Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);
                id = preferences.GetString(AppIdKey, null);
                // An empty stored value gets a new id too.
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    // Apply writes in the background; the id returned below is already in memory.
                    preferences.Edit().PutString(AppIdKey, id).Apply();
                }
            }
            // A null prefix or suffix adds nothing: prefix "a-" gives "a-" followed by the id.
            return $"{prefix}{id}{suffix}";
        }

        public string Id => Android.Provider.Settings.Secure.GetString(Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

        public string Model => Build.Model;

        public string Manufacturer => Build.Manufacturer;

        /// <summary>
        /// The device name is the model, as for Model.
        /// </summary>
        public string DeviceName => Build.Model;

        public string Version => Build.VERSION.Release;

        /// <summary>
        /// "14.1" parses directly; "13" fails Version.TryParse, which needs a minor part, and
        /// becomes 13.0; anything else gives 0.0.
        /// </summary>
        public System.Version VersionNumber => System.Version.TryParse(Version, out var version) ? version
            : int.TryParse(Version, out var major) ? new System.Version(major, 0) : new System.Version(0, 0);

        public string AppVersion => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;

        public string AppBuild => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).LongVersionCode.ToString();

        public Platform Platform => Platform.Android;

        /// <summary>
        /// The smallest width does not change on rotation, so a device stays phone or tablet in
        /// both orientations; 600 dp or more counts as tablet.
        /// </summary>
        public Idiom Idiom => Context.Resources.Configuration.SmallestScreenWidthDp >= 600 ? Idiom.Tablet : Idiom.Phone;

        public bool IsDevice => true;
    }
}
