/*
 * Cell kinds in the app settings list: header, regular and footer.
 */
namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings
{
    public enum AppSettingsCellType
    {
        Header,
        Regular,
        Footer
    }
}
