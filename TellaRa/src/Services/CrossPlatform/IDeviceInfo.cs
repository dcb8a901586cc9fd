using TellaRa.Enums;

namespace TellaRa.Services.CrossPlatform
{
    /// <summary>
    /// Provides an abstraction on top of current device type
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Generate a unique app GUID that will persist through the lifetime of the app on this device.
        /// </summary>
        string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null);

        /// <summary>
        /// Unique device ID (can be the same as <see cref="GenerateAppId"/>).
        /// Reserved for iOS.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Model name.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Manufacturer name.
        /// </summary>
        string Manufacturer { get; }

        /// <summary>
        /// The device name that the user has defined.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Platform version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Platform version number.
        /// </summary>
        System.Version VersionNumber { get; }

        /// <summary>
        /// Version string of the app, as opposed to Version, which is the platform version.
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// Build number of the app.
        /// </summary>
        string AppBuild { get; }

        /// <summary>
        /// Platform the app is running on.
        /// </summary>
        Platform Platform { get; }

        /// <summary>
        /// Type of device the app is running on, such as phone or tablet.
        /// </summary>
        Idiom Idiom { get; }

        /// <summary>
        /// True on a physical device and false on an emulator or simulator.
        /// </summary>
        bool IsDevice { get; }
    }

    /// <summary>
    /// Device types, mirroring the idiom values used by .NET MAUI Essentials.
    /// </summary>
    public enum Idiom
    {
        /// <summary>
        /// The current OS or version does not support the enumeration or provide a valid result.
        /// </summary>
        Unknown,

        /// <summary>
        /// The device reports that it is a car.
        /// </summary>
        Car,

        /// <summary>
        /// The device reports that it is a desktop.
        /// </summary>
        Desktop,

        /// <summary>
        /// The device reports that it is a phone.
        /// </summary>
        Phone,

        /// <summary>
        /// The device reports that it is a tablet.
        /// </summary>
        Tablet,

        /// <summary>
        /// The device reporst that it is a TV.
        /// </summary>
        TV,

        /// <summary>
        /// The device reports that it is a smart watch.
        /// </summary>
        Watch
    }
}
