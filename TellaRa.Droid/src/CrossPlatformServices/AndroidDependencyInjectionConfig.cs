/*
 * Builds the app's Unity container. Init maps each Android implementation to its cross-platform
 * interface, passes the same container to the shared registration step, and installs it as the
 * global service locator, so code that resolves through the locator gets these Android types. Init
 * must run before Reload or any resolve, because the static container is null until then. Calling
 * Init again replaces the container and every singleton it has built.
 */
using TellaRa.Droid.CrossPlatformServices.ConfigureDeviceService;
using TellaRa.Droid.CrossPlatformServices.DeviceInfo;
using TellaRa.Droid.CrossPlatformServices.CookieService;
using TellaRa.Droid.CrossPlatformServices.DialogService;
using TellaRa.Droid.CrossPlatformServices.KeyboardService;
using TellaRa.Droid.CrossPlatformServices.LogOutService;
using TellaRa.Droid.CrossPlatformServices.OptionListBottomSheetService;
using TellaRa.Droid.CrossPlatformServices.UniversalLinkOpener;
using TellaRa.Plugins.ImageCachingManager;
using TellaRa.Droid.Plugins.ImageCachingManager;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using Unity;
using TellaRa.Droid.Utils;
using TellaRa.Droid.CrossPlatformServices.HelpPageService;
using TellaRa.Droid.CrossPlatformServices.NotificationPermissionService;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Interfaces;
using TellaRa.Droid.CrossPlatformServices.AndroidEmailNotificationsHandler;
using TellaRa.Droid.CrossPlatformServices.BadgeUpdateService;
using TellaRa.Droid.CrossPlatformServices.SecureStorage;

namespace TellaRa.Droid.CrossPlatformServices
{
    public static class AndroidDependencyInjectionConfig
    {
        /// <summary>
        /// Public and static so other startup code resolves from this same container; each Init
        /// call reassigns it.
        /// </summary>
        public static UnityContainer unityContainer;
        
        public static void Init()
        {
            unityContainer = new UnityContainer();
            // These plain RegisterType mappings have no lifetime manager, so Unity builds a new
            // instance on every resolve.
            unityContainer.RegisterType<ICrossPlatformDynamicTextDialogService, AndroidCountDownDialogService>();
            unityContainer.RegisterType<ICrossPlatformDialogService, AndroidDialogService>();
            unityContainer.RegisterType<IDeviceInfo, DeviceInfoImplementation>();
            unityContainer.RegisterType<ICookieCrossService, AndroidCookieService>();
            unityContainer.RegisterType<IConfigureDeviceService, DroidConfigureDeviceService>();
            unityContainer.RegisterType<ICrossPlatformUIThreadService, AndroidUIThreadService>();
            unityContainer.RegisterType<ICrossPlatformKeyboardService, AndroidKeyboardService>();
            unityContainer.RegisterType<ICrossPlatformLogOutService, AndroidLogOutService>();
            unityContainer.RegisterType<IUniversalLinkOpener, AndroidUniversalLinkOpener>();
            unityContainer.RegisterType<ICrossPlatformOptionListBottomSheetService, AndroidOptionListBottomSheetService>();
            unityContainer.RegisterType<ISimpleInfoPage, DroidSimpleInfoPageService>();
            // RegisterSingleton keeps one shared instance per registration. A plain resolve of the
            // caching manager returns this unnamed mapping, and the mapping below is returned only
            // when the name "large" is passed, so both caches exist side by side.
            unityContainer.RegisterSingleton<TellaRa.Plugins.ImageCachingManager.ImageCachingManager, AndroidImageCachingManager>();
            unityContainer.RegisterSingleton<TellaRa.Plugins.ImageCachingManager.ImageCachingManager, AndroidLargeImageCachingManager>("large");
            unityContainer.RegisterSingleton<IEmailNotificationsHandler, AndroidEmailNotificationsHandler.AndroidEmailNotificationsHandler>();
            unityContainer.RegisterType<ISecureStorageHelper, DroidSecureStorageHelper>();
            unityContainer.RegisterType<IBadgeUpdate, DroidBadgeUpdateService>();
            unityContainer.RegisterType<ICrossPlatformNotificationPermissionService, AndroidNotificationPermissionService>();
            unityContainer.RegisterType<ICrossPlatformNativeUrlLauncherService, AndroidNativeUrlLauncherService>();

            // The shared registrations go into this same container, so platform and common types
            // resolve from one place.
            CommonDependencyInjectionConfig.Init(unityContainer);
            // The lambda reads the static field each time it runs, so every locator it creates
            // wraps whichever container is current at that moment.
            ServiceLocator.SetLocatorProvider(() => new AulaServiceLocator(unityContainer));
        }

        /// <summary>
        /// Resolves the two concrete classes directly and discards the results, so only their
        /// construction on the existing container takes effect.
        /// </summary>
        public static void Reload()
        {
            unityContainer.Resolve<AndroidDialogService>();
            unityContainer.Resolve<DeviceInfoImplementation>();
        }
    }
}
