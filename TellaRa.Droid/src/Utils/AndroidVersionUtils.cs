using Android.OS;

namespace TellaRa.Droid.Utils
{
    public static class AndroidVersionUtils
    {
        /// <summary>
        /// True when the device runs an Android release below the given major version (e.g. 11),
        /// read from the release name, which is "11", "12L", "8.1.0" and so on.
        /// </summary>
        public static bool IsBuildVersionBelow(int androidMajorVersion)
        {
            var release = Build.VERSION.Release ?? string.Empty;
            var digits = new string(release.TakeWhile(char.IsDigit).ToArray());
            return int.TryParse(digits, out var major) && major < androidMajorVersion;
        }

        public static bool IsBuildVersionBelowOrEqual(BuildVersionCodes versionCode) => Build.VERSION.SdkInt <= versionCode;
    }
}
