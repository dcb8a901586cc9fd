/*
 * Shows the onboarding master-data step. It fills the static texts and, only for users flagged as
 * having several institutions, a primary-institution picker whose choice is written back into the
 * onboarding view model's master data. Once the view exists, it fetches master data and adds one
 * holder view per institution profile and then one per child, keeping the holders in a list in
 * that order. A picture chosen in a holder is checked, then the separate _masterDataViewModel is
 * reloaded and a validate-and-rotate activity is started. When that activity reports the image as
 * sent, picture-delete flags are set and every holder's image is refreshed by position.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MasterData;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Droid.Activities.Onboarding.MasterData
{
    public class MasterDataFragment : Fragment
    {
        private OnboardingViewModel _onboardingViewModel;
        private bool _isOnboarding;
        private TextView _masterDataTitle;
        private TextView _masterDataContent;
        private TextView _masterDataWarningLabel;
        private LinearLayout _masterDataByProfileList;

        /// Primary institution widgets.
        private LinearLayout _primaryInst;
        private AulaSelectionEditor _primaryInstEditor;
        private TextView _primaryInstLabel;
        private TooltipButton _primaryInstitutionTooltipButton;

        /// <summary>
        /// A second master-data view model, separate from _onboardingViewModel.MasterDataVM. It
        /// drives the warning label, the picker options given to holders, and the whole
        /// profile-picture flow.
        /// </summary>
        private MasterDataViewModel _masterDataViewModel = new MasterDataViewModel(null, null);
        /// <summary>
        /// Holds the holders in insertion order, institution profiles first and then children.
        /// ReloadViews relies on this order to pair each holder with AllProfilesForCurrentUser by
        /// index.
        /// </summary>
        private List<MasterDataInstitutionProfileHolder> profileHoldersList = new List<MasterDataInstitutionProfileHolder>();
        /// <summary>
        /// The profile whose picture is being changed. UpdateProfilePicture sets it and
        /// OnProfileImageSent reads it when the change does not apply to all profiles.
        /// </summary>
        private InstitutionProfileMasterDataViewModel _institutionProfileVm;
        /// <summary>
        /// Stored in OnCreateView so that OnViewCreated can pass it as the parent when holders
        /// build their views.
        /// </summary>
        private ViewGroup _container;

        public MasterDataFragment(OnboardingViewModel onboardingViewModel, bool isOnboarding)
        {
            _onboardingViewModel = onboardingViewModel;
            _isOnboarding = isOnboarding;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _container = container;
            var fragmentLayout = inflater.Inflate(Resource.Layout.onboarding_step_3_layout, container, false);
            _masterDataTitle = fragmentLayout.FindViewById<TextView>(Resource.Id.masterDataTitle);
            _masterDataTitle.ContentDescription = MasterDataViewModel.TEXT_ONBOARDING_TITLE;
            _masterDataContent = fragmentLayout.FindViewById<TextView>(Resource.Id.masterDataContent);
            _masterDataTitle.Text = MasterDataViewModel.TEXT_ONBOARDING_TITLE;
            _masterDataContent.Text = MasterDataViewModel.TEXT_ONBOARDING_DESCRIPTION;
            _masterDataByProfileList = fragmentLayout.FindViewById<LinearLayout>(Resource.Id.masterDataByProfileList);
            _masterDataWarningLabel = fragmentLayout.FindViewById<TextView>(Resource.Id.masterDataVersionGuardian);
            _masterDataWarningLabel.Text = MasterDataViewModel.TEXT_EMLOYEE_ADDITIONAL_INFORMATION;
            // Visibility is decided once, from the freshly constructed _masterDataViewModel, and
            // is not updated later.
            _masterDataWarningLabel.Visibility = _masterDataViewModel.ShouldShowWarningLabel ? ViewStates.Visible : ViewStates.Gone;


            _primaryInst = fragmentLayout.FindViewById<LinearLayout>(Resource.Id.primaryInst);
            _primaryInstitutionTooltipButton = fragmentLayout.FindViewById<TooltipButton>(Resource.Id.primaryInstitutionTooltipButton);
            _primaryInstLabel = fragmentLayout.FindViewById<TextView>(Resource.Id.primaryInstLabel);
            _primaryInstEditor = fragmentLayout.FindViewById<AulaSelectionEditor>(Resource.Id.primaryInstEditor);

            // Both calls use the primary-institution widgets, so they must run after the
            // FindViewById lookups above.
            SetStyling();
            InitPrimaryInstEditor();

            return fragmentLayout;
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            PopulateMasterDataInstProfilesLinearView(_masterDataByProfileList, _container);
        }

        private void SetStyling()
        {
            _primaryInstEditor.SetDefaultBackground(Android.Resource.Color.Transparent);
        }

        private void InitPrimaryInstEditor()
        {
            // A null onboarding view model or MasterDataVM counts as false, so the whole
            // primary-institution row is hidden.
            if (_onboardingViewModel?.MasterDataVM?.IsEmployeeOrGuardianWithMultipleInstitutions == true)
            {
                _primaryInstLabel.Text = MasterDataViewModel.TEXT_PRIMARY_INSTITUTION;
                _primaryInstitutionTooltipButton.Setup(Configuration.AulaInfoUrls.AulaInfoOnboardingPrimaryInstitutionUrl);
                _primaryInstEditor.SetSource(_onboardingViewModel.MasterDataVM.GetPrimaryInstitutionItems());

                _primaryInstEditor.SetSelectedItemAsync(_onboardingViewModel.MasterDataVM.SelectedPrimaryInstitution(), false);

                // The change handler is attached only after the source and the preselection are
                // set; OnDestroyView detaches it.
                _primaryInstEditor.OnSelectedItemChange += OnPreferredInstSelected;
            }
            else
            {
                _primaryInst.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Ignores its argument and reads the editor's current SelectedItem instead. It sets
        /// IsChangedPrimaryInstProfile and stores that institution's profile id.
        /// </summary>
        private Task OnPreferredInstSelected(ISelection selectedItem)
        {
            var selectedInst = _primaryInstEditor.SelectedItem as PrimaryInstitutionItemViewModel;
            _onboardingViewModel.MasterDataVM.MasterData.IsChangedPrimaryInstProfile = true;
            _onboardingViewModel.MasterDataVM.MasterData.PrimaryInstitutionProfileId = selectedInst.InstitutionProfileId;

            return Task.CompletedTask;
        }

      
        /// <summary>
        /// An async void method, so callers cannot await it; any exception from the fetch or from
        /// view building is caught and dropped, leaving whatever holders were already added.
        /// </summary>
        private async void PopulateMasterDataInstProfilesLinearView(LinearLayout linearLayout, ViewGroup parentView)
        {
            try
            {
                // The master data must be loaded before the loops below, because both read
                // MasterDataVM.MasterData.
                await _onboardingViewModel.MasterDataVM.FetchData(ProfileManager.Instance.InstitutionProfileIdList, true);

                foreach (var institutionProfile in _onboardingViewModel.MasterDataVM.MasterData.InstitutionProfiles)
                {
                    // The third argument is true only for guardian-role profiles, while for
                    // children it is always true. Holders for the user's own profiles pass true as
                    // the fifth argument, and children pass false.
                    var instProfileView = MasterDataInstitutionProfileHolder.GetView(institutionProfile, parentView, institutionProfile.Role == PortalRole.Guardian,                        false, true, _isOnboarding, _masterDataViewModel.AvailablePickerOptions);
                    instProfileView.OnUpdateProfilePicture -= UpdateProfilePicture; // to avoid association twice if user toggle
                    instProfileView.OnUpdateProfilePicture += UpdateProfilePicture;
                    linearLayout.AddView(instProfileView.View);
                    profileHoldersList.Add(instProfileView);
                }

                // Children can be null, in which case only the user's own institution profiles are
                // listed.
                if (_onboardingViewModel.MasterDataVM.MasterData.Children != null)
                {
                    foreach (var child in _onboardingViewModel.MasterDataVM.MasterData.Children)
                    {
                        var instProfileView = MasterDataInstitutionProfileHolder.GetView(child.InstitutionProfile, parentView, true, false, false, _isOnboarding, _masterDataViewModel.AvailablePickerOptions);
                        instProfileView.OnUpdateProfilePicture -= UpdateProfilePicture; // to avoid association twice if user toggle
                        instProfileView.OnUpdateProfilePicture += UpdateProfilePicture;
                        linearLayout.AddView(instProfileView.View);
                        profileHoldersList.Add(instProfileView);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnDestroyView()
        {
            // Removing a handler that was never added (the single-institution case) has no effect
            // on a C# event.
            _primaryInstEditor.OnSelectedItemChange -= OnPreferredInstSelected;
            base.OnDestroyView();
        }

        /// <summary>
        /// Uses only the first AndroidMediaFileModel among the files; if there is none, nothing
        /// happens.
        /// </summary>
        private void UpdateProfilePicture(InstitutionProfileMasterDataViewModel institutionProfile, IMetaDataFileViewModel[] files)
        {
            var mediaFile = files
            .OfType<AndroidMediaFileModel>()
            .FirstOrDefault();

            if (mediaFile == null)
            {
                return;
            }

            // Waits 500 ms on a pool thread, then does validation, data loading and StartActivity
            // on the main thread, which is where the activity and UI calls are made.
            Task.Run(async () =>
            {
                await Task.Delay(500);
                await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    _institutionProfileVm = institutionProfile;
                    var imageValid = await ProfilePictureValidateAndRotatePageViewModel.CheckImageValidForProfilePicture(mediaFile);
                    if (imageValid)
                    {
                        // Both loads complete before the arguments are built, so MasterData is
                        // populated when HasMultipleInstitutions is called on it.
                        await _masterDataViewModel.LoadMasterDataForOnboarding();
                        await _masterDataViewModel.FetchData(ProfileManager.Instance.InstitutionProfileIdList, true);
                    
                        var arguments = new Activities.UserProfile.MasterData.ProfilePictureValidateAndRotateActivity.ProfilePictureValidateAndRotateActivityArguments(
                                _masterDataViewModel,
                                new ProfilePictureValidateAndRotatePageViewModel(_institutionProfileVm, mediaFile, _masterDataViewModel.MasterData.HasMultipleInstitutions(institutionProfile))
                        );
                        // The callback lets the fragment update flags and views once the rotate
                        // activity sends the image.
                        arguments.OnProfileImageSent += OnProfileImageSent;

                        var intent = Activities.UserProfile.MasterData.ProfilePictureValidateAndRotateActivity.NewIntent(Context, arguments);
                        StartActivity(intent);
                    }
                });
            });
        }

        /// <summary>
        /// When the image applies to all profiles, it sets CurrentUserCanDeleteProfilePicture on
        /// every institution profile of _masterDataViewModel. Otherwise it sets the flag only on
        /// the remembered profile, if there is one. Afterwards it refreshes the holders and
        /// notifies the profile bar.
        /// </summary>
        private void OnProfileImageSent(bool isAppliedToAllInstitutionProfiles)
        {
            if (isAppliedToAllInstitutionProfiles)
            {
                _masterDataViewModel.MasterData.InstitutionProfiles.ForEach(viewModel => viewModel.CurrentUserCanDeleteProfilePicture = true);
            }
            else if (_institutionProfileVm != null)
            {
                _institutionProfileVm.CurrentUserCanDeleteProfilePicture = true;
            }
            ReloadViews();

            ProfileBarMessagingCenter.NotifyProfileImageChanged(this);
        }

        /// <summary>
        /// Pairs holder i with AllProfilesForCurrentUser[i]. With holders [A, B, childC], it reads
        /// indices 0, 1 and 2. If that list is shorter, the out-of-range read throws, the catch
        /// ends the loop, and the remaining holders keep their old image.
        /// </summary>
        private void ReloadViews()
        {
            try
            {
                int contador = 0;
                foreach (MasterDataInstitutionProfileHolder institutionProfileHolder in profileHoldersList)
                {
                    var model = _masterDataViewModel.MasterData.AllProfilesForCurrentUser[contador];
                    model.IsEditMode = _masterDataViewModel.IsEditMode;
                    institutionProfileHolder.SetOnboardingProfileImage(model);
                    contador++;
                }
            }
            catch (Exception)
            {
            }
            
        }
    }
}
