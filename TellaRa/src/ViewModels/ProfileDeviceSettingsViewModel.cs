/*
 * Backs a settings screen that lists the signed-in devices and lets the user pick which front-page
 * module the app opens on. LoadData must run first: it fetches and sorts the devices, then builds
 * FrontPageSettings and selects a row from the stored configuration, so the list and
 * SelectedFrontPageSettings are unusable before it completes. Front-page rows come from the
 * profile's module configuration in its order. Wiping sessions goes through a confirmation dialog,
 * and only a successful server delete of all devices triggers a logout notification.
 */
using TellaRa.Enums.App;
using TellaRa.Models.Common;
using TellaRa.Models.RemoteNotifications;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.ViewModels.Device;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.Utils.MessagingCenter;
using CommonServiceLocator;

namespace TellaRa.ViewModels
{
    public class ProfileDeviceSettingsViewModel
    {
        /// <summary>
        /// Expression-bodied, so each read translates the key again and reflects the current
        /// language.
        /// </summary>
        public static string APP_SETTINGS_PAGE_TITLE => "APP_SETTINGS_PAGE_TITLE".Translate();
        public static string APP_SETTINGS_PAGE_TITLE_DEVICES_SUBTITLE => "APP_SETTINGS_PAGE_TITLE_DEVICES_SUBTITLE".Translate();
        public static string APP_SETTINGS_WIPE_BTN_TEXT => "APP_SETTINGS_WIPE_SESSIONS_BTN".Translate();
        public static string APP_SETTINGS_WIPE_SESSIONS_WARNING_TITLE => "APP_SETTINGS_WIPE_SESSIONS_WARNING_TITLE".Translate();
        public static string APP_SETTINGS_WIPE_SESSIONS_WARNING_MESSAGE => "APP_SETTINGS_WIPE_SESSIONS_WARNING_MESSAGE".Translate();
        public static string APP_SETTINGS_WIPE_SESSIONS_WARNING_OK => "APP_SETTINGS_WIPE_SESSIONS_WARNING_OK".Translate();
        public static string APP_SETTINGS_WIPE_SESSIONS_WARNING_CANCEL => "APP_SETTINGS_WIPE_SESSIONS_WARNING_CANCEL".Translate();
        public static string APP_SETTINGS_CHOSEN => "APP_SETTINGS_CHOSEN".Translate();
        public static string APP_SETTINGS_NOT_CHOSEN => "APP_SETTINGS_NOT_CHOSEN".Translate();
        
        public List<DeviceModel> DeviceList {get;set;}
        public List<FrontPageSettingViewModelRow> FrontPageSettings { get; set; }

        public FrontPageSettingConfigurationEnum SelectedFrontPageSettings
        {
            // Reads the nullable Value of the first selected row; the setter below keeps exactly
            // one row selected.
            get => FrontPageSettings
                .FirstOrDefault(x => x.IsSelected).Value.Value;
            // Clears every selection, then marks the first row whose Value matches; First throws
            // when no row matches, which is why the builder checks with Any before assigning.
            set
            {
                FrontPageSettings.ForEach(x => x.IsSelected = false);
                FrontPageSettings.First(x => x.Value == value).IsSelected = true;
            }
        }

        private RemoteNotificationServiceManager _serviceManager;
        
        public ProfileDeviceSettingsViewModel()
        {
            // Each view model owns its own manager, shared by the device fetch and the wipe.
            _serviceManager = new RemoteNotificationServiceManager();
        }
        
        private async Task GetDevicesAsync()
        {
            // A null response or a null DeviceList both end as an empty list, so DeviceList is
            // never null after this step.
            var devicesModel = await _serviceManager.GetDevices();
            DeviceList = devicesModel?
                .DeviceList?
                .OrderBy(x => x.GetDeviceTitle)
                .ToList() ?? new List<DeviceModel>();
        }

        public async Task LoadData()
        {
            // Devices are fetched before the settings rows are built, so both are ready when the
            // awaited task finishes.
            await GetDevicesAsync();
            BuildFrontPageSettingViewModel();
        }
        
        private void BuildFrontPageSettingViewModel()
        {
            // A missing stored value falls back to ActivityFeed.
            var configuration = ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>()
                .GetAppFrontPageConfiguration() ?? FrontPageSettingConfigurationEnum.ActivityFeed;
            var frontPageSettingsList = BuildFrontPageSettingsList();
            FrontPageSettings = frontPageSettingsList;
            // The stored choice may name a module the profile no longer has. For example, with
            // modules "messages" then "documents" and a stored CalendarOverview, no row matches,
            // so the first row with a non-null Value, Messages, is selected instead.
            if (!FrontPageSettings.Any(x => x.Value == configuration)) {
                SelectedFrontPageSettings = FrontPageSettings
                    .First(x => x.Value != null).Value!.Value;
            }
            else {
                SelectedFrontPageSettings = configuration;
            }
        }

        private List<FrontPageSettingViewModelRow> BuildFrontPageSettingsList()
        {
            var result = new List<FrontPageSettingViewModelRow>();
            
            // Rows follow the profile's module order, so the first module listed determines the
            // fallback selection above.
            foreach (var module in ProfileManager.Instance.Profile.PageConfiguration.OrderedModuleConfigurations) {
                FrontPageSettingViewModelRow[]? value = null;
                switch (module.Module.Type) {
                    case "overview":
                        value = new[] {
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.ActivityFeed, 0)
                        };
                    break;
                    case "calendar":
                        // Calendar is the only module that adds three rows, one built from a
                        // translated label, and its two option rows pass 1 where all others pass
                        // 0.
                        value = new[] {
                            new FrontPageSettingViewModelRow("MOBILE_NOTIFICATION_SETTINGS_CONTENT_CALENDAR".Translate()),
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.CalendarOverview, 1),
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.ImportantDates, 1),
                        };
                        break;
                    case "personal_reference_data":
                        value = new[] {
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.PersonalReferenceData, 0)
                        };
                        break;
                    case "messages":
                        value = new[] {
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.Messages, 0)
                        };
                        break;
                    case "documents":
                        value = new[] {
                            new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.Document, 0)
                        };
                        break;
                    case "presence":
                        value = new[] { new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.ComeGo, 0) };
                        break;
                    case "gallery":
                        value = new[] { new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.Gallery, 0) };
                        break;
                    case "contacts":
                        value = new[] { new FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum.ContactList, 0) };
                        break;
                    }

                // Module types not listed in the switch leave value null and add no rows.
                if (value != null) {
                    result.AddRange(value);
                }
            }

            return result;
        }
        
        public async Task WipeAllBtnClickedAsync()
        {
            ConfirmBoxTexts confirmBoxTexts = new ConfirmBoxTexts
            {
                Title = APP_SETTINGS_WIPE_SESSIONS_WARNING_TITLE,
                Description = APP_SETTINGS_WIPE_SESSIONS_WARNING_MESSAGE,
                CancelBtnTxt = APP_SETTINGS_WIPE_SESSIONS_WARNING_CANCEL,
                OKBtnTxt = APP_SETTINGS_WIPE_SESSIONS_WARNING_OK
            };

            // Deletion runs only when the dialog returns true; cancelling does nothing.
            var result = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
            
            if (result)
            {
               await DeleteAllSessions();
            }
        }
        
        private async Task DeleteAllSessions()
        {
            // When the server reports failure nothing happens, so the user stays logged in; on
            // success a logout is requested because this session was wiped as well.
            if (await _serviceManager.DeleteAllDevices())
            {
                LoginMessagingCenter.NotifyLogoutNeeded(this, false);
            }
        }
    }
}
