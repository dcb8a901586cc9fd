using System;
using Android.App;
using Android.OS;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Interfaces;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// What the app knows about the device it runs on and the state it comes back to.
    /// </summary>
    public static class DeviceUtils
    {
        public enum AppState
        {
            IsAlive,
            IsDestroyed
        }

        /// <summary>
        /// The key that the base activities put into the bundle they save.
        /// </summary>
        private const string SavedInstanceKey = "SavedInstance";

        /// <summary>
        /// An activity recreated from a saved bundle in a process that holds no signed-in profile
        /// comes back after the process was killed: its screen can no longer be rebuilt.
        /// </summary>
        public static AppState State(Activity activity, Bundle savedInstanceState)
        {
            if (savedInstanceState != null
                && savedInstanceState.GetInt(SavedInstanceKey) == 1
                && ProfileManager.Instance.Profile == null)
            {
                return AppState.IsDestroyed;
            }

            return AppState.IsAlive;
        }

        /// <summary>
        /// The id this installation registers under: made once, then kept in the device settings.
        /// </summary>
        public static string GetDeviceId(ISQliteDeviceSettingsManager deviceSettingsManager)
        {
            var deviceId = deviceSettingsManager.GetDeviceId();
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = Guid.NewGuid().ToString();
                deviceSettingsManager.SetDeviceId(deviceId);
            }

            return deviceId;
        }

        public static string GetDeviceDescription()
        {
            return $"{Build.Manufacturer} {Build.Model} (Android {Build.VERSION.Release})";
        }

        /// <summary>
        /// Samsung's Android 7 (API 24 and 25) does not support the biometric prompt.
        /// </summary>
        public static bool IsSamsungVersion7()
        {
            return string.Equals(Build.Manufacturer, "samsung", StringComparison.OrdinalIgnoreCase)
                && (Build.VERSION.SdkInt == BuildVersionCodes.N || Build.VERSION.SdkInt == BuildVersionCodes.NMr1);
        }
    }
}
