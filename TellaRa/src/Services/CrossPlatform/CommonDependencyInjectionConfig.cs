using TellaRa.Interfaces;
using TellaRa.Interfaces.ServiceManager;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.SQLiteHelper;
using TellaRa.ViewModels.Notification;
using Unity;

namespace TellaRa.Services.CrossPlatform
{
    /// <summary>
    /// Registers the shared services that the core resolves through the service locator: the
    /// SQLite data managers, the service managers and the notification data. Each platform calls it
    /// after its own registrations.
    /// </summary>
    public static class CommonDependencyInjectionConfig
    {
        public static void Init(IUnityContainer container)
        {
            container.RegisterType<ISQliteDeviceSettingsManager, SQLiteDeviceSettingManager>();
            container.RegisterType<ISQLiteLoggingManager, SQLiteLoggingManager>();
            container.RegisterType<ISQLiteAppSettingManager, SQLiteAppSettingManager>();
            container.RegisterType<ISQLiteMessageThreadDraftManager, SQLiteMessageThreadDraftManager>();
            container.RegisterType<ISQLiteMessageDraftManager, SQLiteMessageDraftManager>();
            container.RegisterType<ISQLiteDelegateContextManager, SQLiteDelegatedContextManager>();
            container.RegisterType<IFileServiceManager, FileServiceManager>();
            container.RegisterType<INotificationServiceManager, NotificationServiceManager>();
            container.RegisterType<IComeGoServiceManager, ComeGoServiceManager>();
            // The notification lists are shared state: every caller gets the one instance.
#pragma warning disable CS0618
            container.RegisterFactory<INotificationDataManager>(_ => NotificationDataManager.Instance);
#pragma warning restore CS0618
        }
    }
}
