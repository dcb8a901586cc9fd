/*
 * Shows and edits the master data (contact details, profile pictures, primary institution) of
 * either the signed-in user's institution profiles or one other profile, switching between a
 * read-only view mode and an edit mode. Callers pass their arguments through NewIntent into static
 * properties, and OnCreate copies the profile id into the instance and resets the static.
 * LoadDataAndGoToView fetches a fresh MasterDataViewModel and then calls GoToViewMode, which
 * restyles the toolbar, rebuilds one holder view per contact and swaps the click handlers through
 * SetListeners; GoToEditMode does the reverse. Saving validates, may ask for confirmation,
 * updates, then reloads into view mode. StartSavingProgress and EndSavingProgress bracket async
 * work by blocking clicks, and OnBackButtonPressed reads that state.
 */
namespace TellaRa.Droid.Activities.UserProfile.MasterData
{
    #region Usings
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using TellaRa.ViewModels.MasterData;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using TellaRa.Services.Singleton;
    using System;
    using Android.Views.InputMethods;
    using TellaRa.Utils.MessagingCenter;
    using TellaRa.Droid.Activities.Partials;
    using System.Linq;
    using TellaRa.Droid.Activities.Onboarding.MasterData;
    using TellaRa.ViewModels;
    using TellaRa.Droid.Utils;
    using TellaRa.Droid.Utils.BackButtonPressedHandler;
    using TellaRa.Droid.ViewModels.Files;
    using TellaRa.Utils;
    using TellaRa.Configuration;
    using TellaRa.Droid.CustomViews.TooltipButton;
    using TellaRa.Models.Common;
    using TellaRa.ServiceManagers;
    using TellaRa.Droid.Activities.Common.BaseActivities;
    using TellaRa.Droid.CustomViews;
    using TellaRa.Droid.Plugins.SpecialTextHandler;
    using TellaRa.Plugins.SpecialTextHandler;
    using TellaRa.Droid.Activities.UserProfile.Consents;
    using TellaRa.Droid.Views.AulaSelectionEditor;
    using AndroidX.Activity;
    using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
    using Exception = Java.Lang.Exception;
    #endregion

    /// <summary>
    /// Because ConfigurationChanges lists rotation, screen size and keyboard changes, Android does
    /// not recreate the activity for them, so the loaded view model and the current mode survive
    /// those changes.
    /// </summary>
    [Activity(
        Exported = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden,
        Theme = "@style/AulaDetailsPageMaterialTheme")]
    public class MasterDataActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Hand-off slot from NewIntent to OnCreate. The value -1 means no specific profile, which
        /// makes _isAnothersProfile false and loads the user's own profiles. OnCreate resets it to
        /// -1 right after reading it.
        /// </summary>
        public static long StaticInstitutionProfileId { get; set; } = -1;
        /// <summary>
        /// Only compared against null in LoadViewModel. When it is set, the contact list is
        /// narrowed to guardian-role profiles, and the id's value itself is not used here.
        /// </summary>
        public static long? StaticGroupHomeId { get; set; }
        /// <summary>
        /// When true, LoadViewModel sets ShouldHideCustody and ShouldHideSharingContactInformation
        /// on the freshly created view model.
        /// </summary>
        public static bool IsFromContactList { get; set; } = false;
        /// <summary>
        /// When true, the share-contact-information container stays hidden in both view mode and
        /// edit mode.
        /// </summary>
        public static bool IsFromGlobalSearch { get; set; } = false;
        /// <summary>
        /// Only GoToViewMode reads this flag, to hide the share-contact-information container;
        /// GoToEditMode ignores it.
        /// </summary>
        private static bool IsFromFileScanFailedNotification { get; set; } = false;
        /// <summary>
        /// A single helper instance through which the edit, save, cancel and share-contact click
        /// handlers run their work via Run.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        /// <summary>
        ///  StaticInstitutionProfileId property is setted in this function,
        ///  because two instances of institutionProfilePage not able to run
        /// </summary>
        /// <param name="institutionProfileId"></param>
        public static Intent NewIntent(Context context, long institutionProfileId, long? groupHomeId, bool isFromContactList = false, bool isFromGlobalSearch = false, bool isFromFileScanFailedNotification = false)
        {
            // The arguments are kept in static properties, not in Intent extras, so the returned
            // intent carries no data. This call must therefore come right before the activity
            // starts. Each call overwrites every flag, with the optional ones defaulting to false.
            StaticInstitutionProfileId = institutionProfileId;
            StaticGroupHomeId = groupHomeId;
            IsFromContactList = isFromContactList;
            IsFromGlobalSearch = isFromGlobalSearch;
            IsFromFileScanFailedNotification = isFromFileScanFailedNotification;
            Intent intent = new Intent(context, typeof(MasterDataActivity));
            return intent;
        }

        #region UI references
        private ProgressBar _progressBar;
        private Toolbar _toolbar;
        private ViewGroup _leftBtnToolbar;
        private ViewGroup _rightBtnToolbar;
        private ImageView _rightBtnToolbarImage;
        private TextView _leftBtnToolbarText;
        private TextView _rightBtnToolbarText;
        private TextView _titleToolbar;
        private TextView _warningLabel;
        private LinearLayout _content;
        /// <summary>
        /// Its AllowClicks flag is cleared by StartSavingProgress and set again by
        /// EndSavingProgress. OnBackButtonPressed ignores back presses while the flag is false.
        /// </summary>
        private ClickIntercepterLinearLayout _allClickableContentWrapper;
        /// <summary>
        /// Recoloured together with _content so the whole scroll area shows the background colour
        /// of the current mode.
        /// </summary>
        private ScrollView _scrollviewForColoring;
        
        private LinearLayout _goToShareContactInformationContainer;
        private TextView _goToShareContactInformationTv;
        private LinearLayout _primaryInstitutionContainer;
        private LinearLayout _primaryInstitutionHeaderContainer;
        private TextView _primaryInstitutionHeaderTv;
        private TooltipButton _primaryInstitutionTooltipButton;
        /// <summary>
        /// Primary institution selector. It is enabled only in edit mode, and its change handler is
        /// attached only in edit mode by SetListeners.
        /// </summary>
        private AulaSelectionEditor _primaryInstitutionEditor;

        #endregion

        #region properties
        private MasterDataViewModel _masterDataVM;
        /// <summary>
        /// Instance copy of StaticInstitutionProfileId, taken once in OnCreate. It is -1 when no
        /// particular profile was requested.
        /// </summary>
        private long _institutionProfileId;
        /// <summary>
        /// True for any id of 0 or more. In that case only that single profile is fetched,
        /// SaveChanges returns without saving, and the primary institution section is hidden.
        /// </summary>
        private bool _isAnothersProfile
        {
            get
            {
                return _institutionProfileId >= 0;
            }
        }
        /// <summary>
        /// Used to prohibit re-entrant switching between view and edit mode
        /// </summary>
        private bool _viewModeChangeSemaphore = false;

        /// <summary>
        /// Created once in SetupPlugins. OnContactInfoClicked routes a tapped mobile number, home
        /// number or email to the matching one of these three controllers.
        /// </summary>
        private SpecialTextController _mobileNumberSpecialTextController;
        private SpecialTextController _homeNumberSpecialTextController;
        private SpecialTextController _emailSpecialTextController;
        /// <summary>
        /// Registered with OnBackPressedDispatcher in OnCreate. OnBackButtonPressed removes it
        /// before forwarding the back press, because otherwise forwarding would invoke this same
        /// callback again instead of leaving the screen.
        /// </summary>
        private BackButtonPressedHandler _backHandler;
        /// <summary>
        /// The profile whose picture is being replaced. UpdateProfilePicture sets it, and
        /// OnProfileImageSent reads it when the change applies to that single profile only.
        /// </summary>
        private InstitutionProfileMasterDataViewModel _institutionProfileVM;
        #endregion
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If State reports the app as destroyed, setup stops here, before the layout is
            // inflated and before any data load.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            SetContentView(Resource.Layout.layout_master_data);

            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);

            OnBackPressedDispatcher.AddCallback(_backHandler);

            // The static id is read and then reset to -1, so a later start that does not go
            // through NewIntent shows the user's own profiles instead of a stale one.
            _institutionProfileId = StaticInstitutionProfileId;
            StaticInstitutionProfileId = -1;

            // BindView and SetupPlugins must run before LoadDataAndGoToView, because loading
            // touches the toolbar and progress bar at once, and holder clicks use the controllers.
            BindView();
            SetupPlugins();
            LoadDataAndGoToView();
        }

        private void SetupPlugins()
        {
            _mobileNumberSpecialTextController = SpecialTextControllerFactory.CreateMobileNumber();
            _homeNumberSpecialTextController = SpecialTextControllerFactory.CreateHomeNumber();
            _emailSpecialTextController = SpecialTextControllerFactory.CreateEmail();
        }

        /// <summary>
        /// Builds a new view model on every call, so a reload discards any unsaved edits. For
        /// example, an id of 42 fetches [42] with the second argument false, while -1 fetches
        /// ProfileManager's id list with true.
        /// </summary>
        private async Task<bool> LoadViewModel()
        {
            _masterDataVM = new MasterDataViewModel(null, null);

            //load only one institutionProfile (if exists) if its the profile of the children,
            //the currently selected (or logged in) institutionProfiles otherwise
            List<long> institutionProfileIds = _isAnothersProfile
                ? _institutionProfileId.ToSingleElementList()
                : ProfileManager.Instance.InstitutionProfileIdList;

            bool dataSuccessfullyLoaded = await _masterDataVM.FetchData(institutionProfileIds, !_isAnothersProfile);
            // Returns false without applying the flags below when CheckIfShouldContinue says the
            // activity should stop after the await.
            if (!Droid.Utils.ServiceOperationUtils.CheckIfShouldContinue(this)) return false;

            if (StaticGroupHomeId != null)
            {
                _masterDataVM.ContactListOnlyGroupHomes = _masterDataVM.MasterData.AllProfilesForCurrentUser.Where(x => x.Role == Enums.PortalRole.Guardian).ToList();
            }

            _masterDataVM.ShouldHideCustody = IsFromContactList;
            _masterDataVM.ShouldHideSharingContactInformation = IsFromContactList;

            return dataSuccessfullyLoaded;
        }

        /// <summary>
        /// Adds one holder view per entry from GetContactList to _content without clearing it
        /// first, so callers remove the old views beforehand. Every holder receives the list's
        /// first contact as its last argument, plus the current edit mode and picker options.
        /// </summary>
        private void PopulateMasterDataInstProfilesLinearView()
        {
            // If the view model, its master data or the profile list is null, nothing is added and
            // _content stays as it is.
            if (_masterDataVM?.MasterData?.AllProfilesForCurrentUser != null)
            {
                List<InstitutionProfileMasterDataViewModel> contactList = _masterDataVM.GetContactList();
                foreach (var institutionProfile in contactList)
                {
                    MasterDataInstitutionProfileHolder holder =
                        MasterDataInstitutionProfileHolder.GetView(
                            institutionProfile,
                            _content,
                            institutionProfile.IsChild,
                            isProfile: true,
                            _masterDataVM.IsEditMode,
                            isOnboarding: false,
                            _masterDataVM.AvailablePickerOptions,
                            contactList.FirstOrDefault());

                    // Event handlers are wired to each newly created holder. Because the old
                    // holders are discarded on every rebuild, handlers do not pile up on reused
                    // views.
                    holder.OnContactInfoClicked += OnContactInfoClicked;
                    holder.OnAddressClicked += OnAddressClicked;
                    holder.OnDeleteProfilePicture = OnDeleteProfilePictureClicked;
                    holder.OnUpdateProfilePicture += UpdateProfilePicture;
                    _content.AddView(holder.View);
                }
            }
        }

        /// <summary>
        /// Shows progress while the picture is deleted. On success the profile is marked as no
        /// longer deletable and the holders are rebuilt so the change appears. On failure only the
        /// progress ends.
        /// </summary>
        private async void OnDeleteProfilePictureClicked(InstitutionProfileMasterDataViewModel vm)
        {
            StartSavingProgress();
            var succes = await vm.DeletePicture();
            if (succes)
            {
                vm.CurrentUserCanDeleteProfilePicture = false;
                ReloadViews();
            }
            EndSavingProgress();
        }

        /// <summary>
        /// Rebuilds all holders, so they pick up the current IsEditMode and any changed profile
        /// flags.
        /// </summary>
        private void ReloadViews()
        {
            _content.RemoveAllViews();
            PopulateMasterDataInstProfilesLinearView();
        }

        /// <summary>
        /// Each address tap creates a new copy-only controller and hands it the text and the tapped
        /// view.
        /// </summary>
        private async void OnAddressClicked(string text, object sender)
        {
            await SpecialTextControllerFactory.CreateCopyOnly().Handle(text, sender);
        }

        /// <summary>
        /// Contact types other than the three handled cases fall through the switch and do nothing.
        /// </summary>
        private async void OnContactInfoClicked(string text, object sender, ContactInfoTypeEnum contactInfoTypeEnum)
        {
            switch (contactInfoTypeEnum)
            {
                case ContactInfoTypeEnum.MobileNumber:
                    await _mobileNumberSpecialTextController.Handle(text, sender);
                    break;
                case ContactInfoTypeEnum.HomeNumber:
                    await _homeNumberSpecialTextController.Handle(text, sender);
                    break;
                case ContactInfoTypeEnum.Email:
                    await _emailSpecialTextController.Handle(text, sender);
                    break;
            }
        }

        #region Go to EditMode/ Remove from  EditMode
        /// <summary>
        /// Returns at once if a mode switch is already running. IsEditMode is set first because
        /// SetupPrimaryInstitution, SetListeners, the content description and ReloadViews all read
        /// it.
        /// </summary>
        private void GoToEditMode(object sender, EventArgs e)
        {
            if (_viewModeChangeSemaphore) return;
            _viewModeChangeSemaphore = true;

            _masterDataVM.IsEditMode = true;

            _leftBtnToolbarText.Text = MasterDataViewModel.TEXT_CANCEL_BACK_BTN;
            _rightBtnToolbarText.Text = MasterDataViewModel.TEXT_SAVE_BUTTON;
            _warningLabel.Visibility = ViewStates.Gone;

            // In edit mode the container may be visible, but SetListeners removes its click
            // handler, so tapping it does nothing here.
            _goToShareContactInformationContainer.SetVisibility(_masterDataVM.ShouldShowSharingContactInformation && !IsFromGlobalSearch);
            SetupPrimaryInstitution();

            _content.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaBackground, Theme));
            _scrollviewForColoring.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaBackground, Theme));
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaBackground, Theme));
            _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.aulaPrimary, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.aulaPrimary, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aulaPrimary, Theme));

            _leftBtnToolbar.Visibility = ViewStates.Visible;
            // Resource id 0 clears the pencil icon, so the right toolbar button shows only the
            // save text.
            _rightBtnToolbarImage.SetImageResource(0);

            // Speaks the edit prefix before the lowercased title, giving TEXT_EDIT + " " + the
            // lowercased TEXT_TITLE. In view mode only a leading space is added before the title.
            _titleToolbar.ContentDescription =
                (_masterDataVM.IsEditMode ? MasterDataViewModel.TEXT_EDIT : "") + " " +
                MasterDataViewModel.TEXT_TITLE.ToLower();

            SetListeners();
            ReloadViews();

            // Moves accessibility focus to the title, so screen readers announce the mode change
            // after the content is rebuilt.
            _titleToolbar.PerformAccessibilityAction(Android.Views.Accessibility.Action.Focus, null);
            _titleToolbar.SendAccessibilityEvent(Android.Views.Accessibility.EventTypes.ViewFocused);

            _viewModeChangeSemaphore = false;

            // In edit mode the tooltip uses primary tint on the default button colour.
            // GoToViewMode applies the inverse pair.
            _primaryInstitutionTooltipButton.SetTooltipButtonTintAndBackgroundColors(Resource.Color.aulaPrimary, Resource.Color.aulaBtnDefault);
        }

        /// <summary>
        /// Guarded by the same flag as GoToEditMode. LoadDataAndGoToView calls it with null
        /// arguments after each load, including the first one.
        /// </summary>
        private void GoToViewMode(object sender, EventArgs e)
        {
            if (_viewModeChangeSemaphore) return;
            _viewModeChangeSemaphore = true;

            // Hides the soft keyboard and clears focus, so a field being edited does not stay
            // focused after the views are rebuilt.
            if (CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                CurrentFocus.ClearFocus();
            }

            _masterDataVM.IsEditMode = false;
            _rightBtnToolbarText.Text = MasterDataViewModel.TEXT_EDIT_BUTTON;
            _warningLabel.Text = MasterDataViewModel.TEXT_EMLOYEE_ADDITIONAL_INFORMATION;

            _goToShareContactInformationTv.Text = MasterDataViewModel.SHARING_INFORMATION_TEXT;

            SetupPrimaryInstitution();

            _content.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaLightGrey, Theme));
            _scrollviewForColoring.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaLightGrey, Theme));

            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaPrimary, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.aulaBtnDefault, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aulaBtnDefault, Theme));

            // Invisible rather than Gone, so the hidden cancel button still takes up its space and
            // the toolbar title does not shift between modes.
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _rightBtnToolbarImage.SetImageResource(Resource.Drawable.iconEdit);

            _titleToolbar.ContentDescription =
                (_masterDataVM.IsEditMode ? MasterDataViewModel.TEXT_EDIT : "") + " " +
                MasterDataViewModel.TEXT_TITLE.ToLower();

            SetListeners();

            _content.RemoveAllViews();
            PopulateMasterDataInstProfilesLinearView();

            // Visibility is set after the holders are rebuilt. The share container is also hidden
            // when the screen came from a file-scan-failed notification.
            _warningLabel.SetVisibility(_masterDataVM.ShouldShowWarningLabel);
            _goToShareContactInformationContainer.SetVisibility(_masterDataVM.ShouldShowSharingContactInformation && !IsFromGlobalSearch && !IsFromFileScanFailedNotification);


            _viewModeChangeSemaphore = false;

            _primaryInstitutionTooltipButton.SetTooltipButtonTintAndBackgroundColors(Resource.Color.aulaBtnDefault, Resource.Color.aulaPrimary);
        }

        /// <summary>
        /// Colours the header by mode: a primary-coloured background with default-button text while
        /// editing, and a background-coloured header with dark grey text while viewing. The section
        /// is shown only for the user's own profiles when the view model reports an employee or
        /// guardian with multiple institutions. It reloads the items and the selection from the
        /// view model on each call.
        /// </summary>
        private void SetupPrimaryInstitution()
        {
            var primaryInstitutionHeaderBackgroundColorResource = _masterDataVM.IsEditMode
                ? Resource.Color.aulaPrimary
                : Resource.Color.aulaBackground;

            _primaryInstitutionHeaderContainer.SetBackgroundColor(ColorUtils.GetColor(this, primaryInstitutionHeaderBackgroundColorResource));

            var headerTextColorResource = _masterDataVM.IsEditMode
                ? Resource.Color.aulaBtnDefault
                : Resource.Color.aulaDarkestGrey;
            _primaryInstitutionHeaderTv.SetTextColor(ColorUtils.GetColor(this, headerTextColorResource));

            _primaryInstitutionContainer.SetVisibility(!_isAnothersProfile && _masterDataVM.IsEmployeeOrGuardianWithMultipleInstitutions);
            _primaryInstitutionHeaderTv.Text = MasterDataViewModel.TEXT_PRIMARY_INSTITUTION;
            _primaryInstitutionTooltipButton.Setup(AulaInfoUrls.AulaInfoOnboardingPrimaryInstitutionUrl);
            _primaryInstitutionEditor.SetDefaultBackground(Android.Resource.Color.Transparent);
            _primaryInstitutionEditor.SetDisabledBackground(Android.Resource.Color.Transparent);
            _primaryInstitutionEditor.Enabled = _masterDataVM.IsEditMode;
            _primaryInstitutionEditor.SetSource(_masterDataVM.GetPrimaryInstitutionItems());
            _primaryInstitutionEditor.SetSelectedItemAsync(_masterDataVM.SelectedPrimaryInstitution(), false);
        }

        /// <summary>
        /// Each handler added in one branch is removed in the other, so calls must alternate
        /// between the modes to keep each handler attached once. Removing a handler that is not
        /// attached is a no-op in C#.
        /// </summary>
        private void SetListeners()
        {
            if (_masterDataVM.IsEditMode)
            {
                _leftBtnToolbar.Click += CancelPressed;
                _rightBtnToolbar.Click -= GoToEditModeFromClick;
                _rightBtnToolbar.Click += SaveChanges;

                _goToShareContactInformationContainer.Click -= OnGoToShareContactInformationClick;
                
                _primaryInstitutionEditor.OnSelectedItemChange += OnPrimaryInstitutionChanged;
            }
            else
            {
                _rightBtnToolbar.Click -= SaveChanges;
                _rightBtnToolbar.Click += GoToEditModeFromClick;
                _leftBtnToolbar.Click -= CancelPressed;
                _goToShareContactInformationContainer.Click += OnGoToShareContactInformationClick;

                _primaryInstitutionEditor.OnSelectedItemChange -= OnPrimaryInstitutionChanged;
            }
        }

        /// <summary>
        /// Ignores its parameter and reads the editor's SelectedItem. Only a
        /// PrimaryInstitutionItemViewModel with loaded master data is recorded, which sets the
        /// change flag and the chosen profile id. The work is synchronous, so it returns a
        /// completed task.
        /// </summary>
        private Task OnPrimaryInstitutionChanged(ISelection selectedItem)
        {
            if (_masterDataVM?.MasterData is not null
                && _primaryInstitutionEditor.SelectedItem is PrimaryInstitutionItemViewModel primaryInstitutionItemViewModel)
            {
                _masterDataVM.MasterData.IsChangedPrimaryInstProfile = true;
                _masterDataVM.MasterData.PrimaryInstitutionProfileId = primaryInstitutionItemViewModel.InstitutionProfileId;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts ConsentActivity with the current profile id under the "ConsentById" extra. For
        /// the user's own profiles that id is -1.
        /// </summary>
        private void OnGoToShareContactInformationClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                var consentIntent = new Intent(this, typeof(ConsentActivity));
                consentIntent.PutExtra("ConsentById", _institutionProfileId);
                StartActivity(consentIntent);
            });
        }

        private void GoToEditModeFromClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() => GoToEditMode(sender, e));
        }

        /// <summary>
        /// Cancel goes through the back dispatcher, so it gets the same discard-confirmation flow
        /// as the hardware back button in OnBackButtonPressed.
        /// </summary>
        private void CancelPressed(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() => OnBackPressedDispatcher.OnBackPressed());
        }

        /// <summary>
        /// Nothing is saved for another person's profile. Validation runs first: if it asks for
        /// confirmation, a dialog with no callback is shown and the save stops there. Otherwise the
        /// description-limit check either shows a dialog whose confirm button continues the save,
        /// or, when it returns null, the save proceeds at once.
        /// </summary>
        private async void SaveChanges(object sender, EventArgs e)
        {
            _stressClickHelper.Run(async () =>
            {
                if (_isAnothersProfile || !Droid.Utils.ServiceOperationUtils.CheckIfShouldContinue(this))
                {
                    return;
                }

                if (CurrentFocus != null)
                {
                    InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                    CurrentFocus.ClearFocus();
                }

                var dialogTexts = await _masterDataVM.ValidateData();

                if (dialogTexts.ShowConfirmBox)
                {
                    var dialog = new CustomDialog(this, dialogTexts);
                    dialog.Show();
                }
                else
                {
                    var overLimitConfirmBoxTexts = _masterDataVM.CheckDescriptionLimit();
                    if (overLimitConfirmBoxTexts != null)
                    {
                        var dialog = new CustomDialog(
                                                this,
                                                overLimitConfirmBoxTexts,
                                                OnConfirmOverLimitPressed);
                        dialog.Show();
                    }
                    else
                    {
                        OnConfirmOverLimitPressed();
                    }
                }
            });
        }

        /// <summary>
        /// The optional parameters let this method serve both as the dialog's confirm callback and
        /// as a direct call. On success LoadDataAndGoToView reloads and ends the progress itself,
        /// so EndSavingProgress is called here only on failure.
        /// </summary>
        private async void OnConfirmOverLimitPressed(object sender = null, bool? a = default)
        {
            StartSavingProgress();
            var dataSuccessfullyUpdated = await _masterDataVM.UpdateMasterData(false);
            if (!Droid.Utils.ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            if (dataSuccessfullyUpdated)
            {
                LoadDataAndGoToView();
            }
            else
            {
                EndSavingProgress();
            }
        }
        #endregion Go to EditMode/ Remove from  EditMode

        /// <summary>
        /// Toolbar buttons are looked up inside _toolbar, and the other views in the activity
        /// layout.
        /// </summary>
        private void BindView()
        {
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbarLeftBtn);
            _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.toolbarLeftBtnText);
            _rightBtnToolbarImage = _toolbar.FindViewById<ImageView>(Resource.Id.toolbarRightBtnImage);
            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbarRightBtn);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.toolbarRightBtnText);

            _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.toolbarTitle);

            _warningLabel = FindViewById<TextView>(Resource.Id.warningLabel);

            _goToShareContactInformationContainer = FindViewById<LinearLayout>(Resource.Id.goToShareContactInformationContainer);
            _goToShareContactInformationTv = FindViewById<TextView>(Resource.Id.goToShareContactInformationTv);

            _primaryInstitutionContainer = FindViewById<LinearLayout>(Resource.Id.primaryInstitutionContainer);
            _primaryInstitutionHeaderContainer = FindViewById<LinearLayout>(Resource.Id.primaryInstitutionHeaderContainer);
            _primaryInstitutionHeaderTv = FindViewById<TextView>(Resource.Id.primaryInstitutionHeaderTextView);
            _primaryInstitutionTooltipButton = FindViewById<TooltipButton>(Resource.Id.primaryInstitutionTooltipButton)!;
            _primaryInstitutionEditor = FindViewById<AulaSelectionEditor>(Resource.Id.primaryInstitutionEditor)!;

            _content = FindViewById<LinearLayout>(Resource.Id.content);
            _allClickableContentWrapper = FindViewById<ClickIntercepterLinearLayout>(Resource.Id.allClickableContentWrapper);
            _scrollviewForColoring = FindViewById<ScrollView>(Resource.Id.scrollviewForColoring);
        }

        /// <summary>
        /// Does nothing while loading or saving blocks clicks. In edit mode it asks the view model
        /// whether to confirm discarding changes; discarding reloads fresh data into view mode. In
        /// view mode it unregisters itself and forwards the back press so the activity can close.
        /// </summary>
        public void OnBackButtonPressed()
        {
            if (_allClickableContentWrapper.AllowClicks)
            {
                if (_masterDataVM.IsEditMode)
                {
                    if (CurrentFocus != null)
                    {
                        InputMethodManager inputMethodManager =
                            (InputMethodManager) GetSystemService(InputMethodService);
                        inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                        CurrentFocus.ClearFocus();
                    }

                    ConfirmBoxTexts confirmBoxTexts = _masterDataVM.BackPressedFromEditMode();
                    if (confirmBoxTexts.ShowConfirmBox)
                    {
                        CustomDialog dialog = new CustomDialog(
                            this,
                            confirmBoxTexts,
                            (sender, e) => LoadDataAndGoToView());
                        dialog.Show();
                    }
                    else
                    {
                        LoadDataAndGoToView();
                    }
                }
                else
                {
                    _backHandler?.Remove();

                    OnBackPressedDispatcher.OnBackPressed();
                }
            }
        }

        #region Layout helpers
        /// <summary>
        /// Sets the title before loading. If loading fails, the toolbar buttons are removed and no
        /// content is built. When ShowEditButton is false the buttons are removed as well, but view
        /// mode is still shown.
        /// </summary>
        private async void LoadDataAndGoToView()
        {
            StartSavingProgress();

            _titleToolbar.Text = MasterDataViewModel.TEXT_TITLE;
            bool hasMasterDataData = await LoadViewModel();
            if (!Droid.Utils.ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            if (!hasMasterDataData)
            {
                _progressBar.Visibility = ViewStates.Gone;
                RemoveTopBarButtons();
                EndSavingProgress();
                return;
            }

            if (!_masterDataVM.ShowEditButton(_isAnothersProfile))
            {
                RemoveTopBarButtons();
            }

            GoToViewMode(this, null);

            EndSavingProgress();
        }

        /// <summary>
        /// Hides the toolbar buttons and makes them neither clickable nor focusable, so touch and
        /// accessibility navigation cannot reach them. EndSavingProgress re-enables them but does
        /// not undo any of these settings.
        /// </summary>
        private void RemoveTopBarButtons()
        {
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _rightBtnToolbar.Visibility = ViewStates.Invisible;

            _leftBtnToolbar.Clickable = false;
            _rightBtnToolbar.Clickable = false;

            _leftBtnToolbar.Focusable = false;
            _rightBtnToolbar.Focusable = false;
        }

        /// <summary>
        /// Disables both toolbar buttons, shows the spinner and blocks clicks on the content and
        /// back presses until EndSavingProgress runs.
        /// </summary>
        private void StartSavingProgress()
        {
            _leftBtnToolbar.Enabled = false;
            _rightBtnToolbar.Enabled = false;
            _progressBar.Visibility = ViewStates.Visible;
            _allClickableContentWrapper.AllowClicks = false;
        }

        private void EndSavingProgress()
        {
            _leftBtnToolbar.Enabled = true;
            _rightBtnToolbar.Enabled = true;
            _progressBar.Visibility = ViewStates.Gone;
            _allClickableContentWrapper.AllowClicks = true;
        }
        #endregion
        /// <summary>
        /// Single throws unless files contains exactly one AndroidMediaFileModel. The wait runs off
        /// the UI thread, and then the validation and activity start are handed to the main thread.
        /// </summary>
        private void UpdateProfilePicture(InstitutionProfileMasterDataViewModel institutionProfile, IMetaDataFileViewModel[] files)
        {
            var mediaFile = files.OfType<AndroidMediaFileModel>().Single();

            Task.Run(async () =>
            {
                // -- Task.delay because when clicked on edit/delete pic the menu grid was still open
                // -- and bugged with the pic-validate-activity..
                // -- by waiting for some time, the menugrid is closed before starting the pic-validate-activity
                await Task.Delay(500);

                Action a = new(async () =>
                {
                    Intent intent;
                    _institutionProfileVM = institutionProfile;
                    var isValid =
                        await ProfilePictureValidateAndRotatePageViewModel.CheckImageValidForProfilePicture(mediaFile);

                    // An invalid image starts nothing here, and the screen stays as it is.
                    if (isValid)
                    {
                        var activityArguments = new ProfilePictureValidateAndRotateActivity.ProfilePictureValidateAndRotateActivityArguments(
                            _masterDataVM,
                            new ProfilePictureValidateAndRotatePageViewModel(
                                institutionProfile,
                                files.OfType<AndroidMediaFileModel>().Single(),
                                _masterDataVM.MasterData.HasMultipleInstitutions(institutionProfile)));

                        // Subscribes so the holders refresh once the validate-and-rotate screen
                        // reports that the picture was sent.
                        activityArguments.OnProfileImageSent += OnProfileImageSent;

                        intent = ProfilePictureValidateAndRotateActivity.NewIntent(this, activityArguments);

                        StartActivity(intent);
                    }
                });

                ThreadingUtils.ExecuteOnMainThread(a);
            });
        }

        /// <summary>
        /// When the picture was applied to all profiles, every institution profile becomes
        /// deletable. Otherwise only the remembered profile does. The holders are then rebuilt and
        /// the profile bar is told the image changed.
        /// </summary>
        private void OnProfileImageSent(bool isAppliedToAllInstitutionProfiles)
        {
            if (isAppliedToAllInstitutionProfiles)
            {
                _masterDataVM.MasterData.InstitutionProfiles.ForEach(viewModel => viewModel.CurrentUserCanDeleteProfilePicture = true);
            }
            else if (_institutionProfileVM is not null)
            {
                _institutionProfileVM.CurrentUserCanDeleteProfilePicture = true;
            }

            ReloadViews();
            ProfileBarMessagingCenter.NotifyProfileImageChanged(this);
        }
    }
}
