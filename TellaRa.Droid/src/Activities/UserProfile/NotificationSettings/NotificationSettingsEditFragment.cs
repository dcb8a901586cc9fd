/*
 * Shows the notification settings for editing. When the view is created, it loads the settings,
 * puts them in edit mode, fills in the institution profiles from the user's master data, and only
 * then builds the list adapter. Until that load completes, _viewModel is null and SaveSettings
 * returns false. The hosting screen calls SaveSettings to validate and send the settings.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.RemotePushNotifications;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    /// <summary>
    /// The notification settings in edit mode, as the onboarding step and inside the settings
    /// screen. The settings and the user's institution profiles (whose email addresses the digest
    /// goes to) are loaded when the view is created.
    /// </summary>
    public class NotificationSettingsEditFragment : Fragment
    {
        private readonly bool _isOnboarding;
        private readonly RemoteNotificationServiceManager _remoteNotificationServiceManager = new RemoteNotificationServiceManager();
        private NotificationSettingsViewModel _viewModel;
        private NotificationSettingsListAdapter _adapter;
        private RecyclerView _recyclerView;

        /// <summary>
        /// Android recreates fragments through the parameterless constructor, so a recreated
        /// fragment is always outside onboarding.
        /// </summary>
        public NotificationSettingsEditFragment() : this(false)
        {
        }

        public NotificationSettingsEditFragment(bool isOnboarding)
        {
            _isOnboarding = isOnboarding;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_notification_settings_edit, container, false);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            LoadSettings();
            return view;
        }

        /// <summary>
        /// Runs two service calls in a row, with a continue check after each one, before the list
        /// gets its adapter.
        /// </summary>
        private async void LoadSettings()
        {
            var viewModel = await _remoteNotificationServiceManager.GetNotificationSettings();
            // When no settings come back, the adapter is never set, the list stays empty and
            // SaveSettings returns false.
            if (viewModel == null || !ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            viewModel.IsEditMode = true;
            // With no profile, an empty id list is sent.
            var profileIds = ProfileManager.Instance.Profile?.InstitutionProfileIds ?? new System.Collections.Generic.List<long>();
            var masterData = await new MasterDataServiceManager().GetProfileMasterData(new ProfileMasterDataArgument { InstProfileIds = profileIds }, true);
            // If the master data or its profiles are null, the profiles that came with the
            // settings are kept.
            viewModel.InstitutionProfiles = masterData?.InstitutionProfiles?.ToList() ?? viewModel.InstitutionProfiles;
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            // _viewModel is assigned only after both loads and the check, so SaveSettings never
            // works on a half-loaded model.
            _viewModel = viewModel;
            _adapter = new NotificationSettingsListAdapter(_viewModel, ScrollToBottom, _isOnboarding);
            _recyclerView.SetAdapter(_adapter);
        }

        private void ScrollToBottom()
        {
            // A null adapter makes the comparison false. With 5 items, the list scrolls to index
            // 4.
            if (_adapter?.ItemCount > 0)
                _recyclerView.SmoothScrollToPosition(_adapter.ItemCount - 1);
        }

        /// <summary>
        /// Validates and saves the settings; true when they were saved. With finishAfterSaving the
        /// hosting screen closes after a successful save.
        /// </summary>
        public async Task<bool> SaveSettings(bool finishAfterSaving)
        {
            // Called before loading finishes, it does nothing.
            if (_viewModel == null) return false;
            var validation = await ValidatorManager.Validate(_viewModel);
            // When validation fails, the popup is shown and nothing is sent.
            if (!validation.Success)
            {
                await ValidatorManager.ShowValidationErrorPopup(validation);
                return false;
            }
            var saved = await _remoteNotificationServiceManager.UpdateNotificationSettings(_viewModel);
            if (saved && finishAfterSaving)
                Activity?.Finish();
            return saved;
        }
    }
}
