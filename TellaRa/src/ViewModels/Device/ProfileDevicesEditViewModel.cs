/*
 * Saves the front-page choice held by a device settings view model and then shows a dialog asking
 * the user to restart. The settings manager is resolved from the service locator when the instance
 * is built, so a registration for it must exist by then.
 */
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.SQLiteData.Interfaces;
using CommonServiceLocator;
using I18NPortable;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Device
{
    public class ProfileDevicesEditViewModel
    {
        public static string TEXT_PAGE_TITLE => "APP_SETTINGS_FRONT_PAGE_SUBTITLE".Translate();
        public static string TEXT_CANCEL => "CONFIRMBOX_CANCEL_BTN".Translate();
        /// <summary>
        /// The save label is upper-cased after translation, unlike the cancel label.
        /// </summary>
        public static string TEXT_OK => "BUTTON_SAVE".Translate().ToUpper();
        public ProfileDevicesEditViewModel(ProfileDeviceSettingsViewModel viewModel)
        {
            DevicesViewModel = viewModel;
            _frontPageSettingRepo = ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>();
        }

        public ProfileDeviceSettingsViewModel DevicesViewModel { get; }
        private ISQLiteAppSettingManager _frontPageSettingRepo;
        /// <summary>
        /// The setting is written before the dialog is shown, and the task completes only when the
        /// dialog's Show task does; the value saved is whatever SelectedFrontPageSettings holds at
        /// call time.
        /// </summary>
        public async Task SaveDevicesViewModel()
        {
            var selectedOption = DevicesViewModel.SelectedFrontPageSettings;
            _frontPageSettingRepo.UpdateFrontPageSetting(selectedOption);
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "APP_PROFILE_SETTINGS_FRONT_PAGE_SETTINGS_ASK_FOR_RESTART".Translate()
            });
        }
    }
}
