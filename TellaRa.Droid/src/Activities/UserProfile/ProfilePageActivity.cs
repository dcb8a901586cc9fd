/*
 * Builds the signed-in user's profile page. It shows a spinner while the institution profile
 * master data loads, then fills in the name, the picture, the change-picture button and one row
 * for each menu option. ProfileImage gets no row, and PrivacyPolicyAndLogOut becomes two rows. A
 * picture change goes from the media picker through validation to the validate-and-rotate screen.
 * That screen's send event notifies ProfileBarMessagingCenter, and this page subscribes to the
 * center to redraw its picture. It unsubscribes in OnDestroy.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.AdditionalMasterData;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Menu;
using TellaRa.Droid.Activities.UserProfile.GeneralTerms;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums;
using TellaRa.Services.Singleton;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.MasterData;
using TellaRa.ViewModels.ProfilesMenu;

namespace TellaRa.Droid.Activities.UserProfile
{
    /// <summary>
    /// The signed-in user's profile page, opened from the profile bar's picture: the picture and
    /// name, then one row for each option that ProfileMenuViewModel offers the user's role.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Exported = false)]
    public class ProfilePageActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// One helper is shared by every option row and the change-picture button.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        private ProfileMenuViewModel _viewModel;
        private AndroidMediaPickerPlugin _mediaPicker;

        public static Intent NewIntent(Context context) => new Intent(context, typeof(ProfilePageActivity));

        /// <summary>
        /// Only the steps before the first await run during OnCreate itself; everything else runs
        /// when the load returns.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.profile_page_activity);

            FindViewById<TextView>(Resource.Id.toolbar_title).Text = ProfileMenuViewModel.MyProfileLabelText;
            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBar.Visibility = ViewStates.Visible;

            // -1 is passed when the user has no institution profile id.
            _viewModel = new ProfileMenuViewModel(ProfileManager.Instance.InstitutionProfileId ?? -1, true);
            await _viewModel.LoadInstProfileMasterDataViewModel();
            // If the check fails, the spinner stays, no rows are added and no subscription is
            // made.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            progressBar.Visibility = ViewStates.Gone;

            FindViewById<TextView>(Resource.Id.profilePageName).Text = _viewModel.ProfileFullName;
            SetPicture();
            var changePicture = FindViewById<TextView>(Resource.Id.profilePageChangePicture);
            changePicture.Text = MasterDataViewModel.TEXT_CHANGE_PICTURE;
            changePicture.ContentDescription = ProfileMenuViewModel.EditProfileImageAccessibilityText;
            changePicture.SetVisibility(_viewModel.ShouldShowEditProfileImageButton);
            // The picker offers the options that the master data view model makes available.
            _mediaPicker = new AndroidMediaPickerPlugin(_viewModel.MasterDataViewModel.AvailablePickerOptions, this);
            _mediaPicker.SetCallerView(changePicture);
            _mediaPicker.OnFinishedPickingFiles += OnPictureChosen;
            changePicture.Click += (_, _) => _stressClickHelper.Run(() => _mediaPicker.Show());

            var options = FindViewById<LinearLayout>(Resource.Id.profilePageOptions);
            // ProfileImage gets no row because the picture above has its own change button.
            foreach (var option in _viewModel.GenerateTableViewButtons().Where(x => x != ProfileOption.ProfileImage))
            {
                if (option == ProfileOption.PrivacyPolicyAndLogOut)
                {
                    AddRow(options, ProfileMenuViewModel.PrivacyPolicyText, () => StartActivity(new Intent(this, typeof(ProfileGeneralTermsActivity))));
                    // Logout runs only from the confirmation dialog's callback.
                    AddRow(options, ProfileMenuViewModel.LogOutLabelText, () => ProfileUtils.ShowLogoutConfirmDialog(this, async (_, _) => await ProfileUtils.Logout(this, true, true)));
                    continue;
                }

                AddRow(options, option.ToFriendlyString(), () => OpenOption(option));
            }

            // The subscription is made only after the load. It also picks up this page's own
            // notification sent from OnPictureChosen.
            ProfileBarMessagingCenter.SubscribeProfileImageChanged(this, _ => ThreadingUtils.ExecuteOnMainThread(SetPicture));
        }

        protected override void OnDestroy()
        {
            // The unsubscribe runs even when OnCreate returned early and never subscribed.
            ProfileBarMessagingCenter.UnsubscribeProfileImageChanged(this);
            base.OnDestroy();
        }

        private void SetPicture()
        {
            // Without master data, the picture is left as it is.
            if (_viewModel.InstProfileMasterDataViewModel != null)
            {
                FindViewById<AulaImageAbbreviation>(Resource.Id.profilePagePicture).SetProfileImageOrInitials(_viewModel.GetMasterDataProfileImage(_viewModel.InstProfileMasterDataViewModel));
            }
        }

        private void AddRow(LinearLayout options, string text, Action onClick)
        {
            // Each row is a plain text view whose text also serves as its accessibility
            // description.
            var row = new TextView(this) { Text = text, ContentDescription = text };
            row.Click += (_, _) => _stressClickHelper.Run(onClick);
            options.AddView(row);
        }

        /// <summary>
        /// Options that have no case here add a row that does nothing when tapped.
        /// </summary>
        private void OpenOption(ProfileOption option)
        {
            switch (option)
            {
                case ProfileOption.ContactInformation:
                    StartActivity(new Intent(this, typeof(MasterDataActivity)));
                    break;
                case ProfileOption.AdditionalData:
                    StartActivity(ProfileAdditionalMasterdataActivity.NewIntent(this, new AdditionalMasterDataViewModel { NotOnBoarding = true }));
                    break;
                case ProfileOption.Settings:
                    StartActivity(SettingsOverviewActivity.NewIntent(this));
                    break;
                case ProfileOption.AulaInfo:
                    _viewModel.NavigateToAulaInfoHelpPage();
                    break;
            }
        }

        private async void OnPictureChosen(IMetaDataFileViewModel[] files, AulaFilePickerEnum types)
        {
            // Only the first AndroidMediaFileModel is used; any other picked files are ignored.
            var picture = files.OfType<AndroidMediaFileModel>().FirstOrDefault();
            // A missing or invalid image stops here without opening the next screen.
            if (picture == null || !await ProfilePictureValidateAndRotatePageViewModel.CheckImageValidForProfilePicture(picture)) return;

            var arguments = new ProfilePictureValidateAndRotateActivity.ProfilePictureValidateAndRotateActivityArguments(
                _viewModel.MasterDataViewModel, _viewModel.GetProfilePictureValidateAndRotatePageViewModel(picture));
            // The send event goes out through ProfileBarMessagingCenter. That reaches the
            // subscription made in OnCreate, which redraws the picture on the main thread.
            arguments.OnProfileImageSent += _ => ProfileBarMessagingCenter.NotifyProfileImageChanged(this);
            StartActivity(ProfilePictureValidateAndRotateActivity.NewIntent(this, arguments));
        }
    }
}
