// Stand-in for Microsoft.Maui.Devices.DeviceInfo: the stand-in device is an Android device whose
// Android release is given by the setting TELLARA_ANDROID_RELEASE (14 where it is not set).
namespace Microsoft.Maui.Devices
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        /// <summary>
        /// Only Android and iOS exist here, while MAUI also defines others such as WinUI and
        /// MacCatalyst.
        /// </summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here, whatever machine runs it, while MAUI reports the platform it runs
        /// on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => Environment.GetEnvironmentVariable("TELLARA_ANDROID_RELEASE") ?? "14";

        public static Version Version => Version.TryParse(VersionString, out var v) ? v
            : int.TryParse(VersionString, out var major) ? new Version(major, 0) : new Version(0, 0);
    }
}
