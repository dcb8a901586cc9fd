using CommonServiceLocator;
using TellaRa.Enums;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// What kind of device the app runs on: the platform the app sets at launch, and whether the
    /// device is a tablet (tablets lay some screens out side by side).
    /// </summary>
    public class DeviceManager
    {
        private static DeviceManager _instance;

        public static DeviceManager Instance => _instance ??= new DeviceManager();

        public Platform Platform { get; set; }

        public bool IsTablet => ServiceLocator.Current.GetInstance<IDeviceInfo>().Idiom == Idiom.Tablet;
    }
}
