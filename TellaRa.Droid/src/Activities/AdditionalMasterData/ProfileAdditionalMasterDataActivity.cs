/*
 * Shows a profile's additional master data as one block per institution and lets the user switch
 * between viewing, editing and saving it. Callers build the intent with NewIntent, which stores
 * the view model in a static field; OnCreate takes it from there and clears it. OnCreate binds the
 * views and awaits OnCreateView, which loads the data, builds the institution blocks and always
 * ends in view mode. The toolbar's right button alternates between entering edit mode and saving.
 * The left button and the system back press both go through OnBackButtonPressed, which leaves edit
 * mode or closes the screen. StartSavingProgress and EndSavingProgress surround every load and
 * save.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using TellaRa.Droid.Activities.AdditionalMasterData.RevisionHistory;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Models.Common;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.MasterDataRevision;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using EventTypes = Android.Views.Accessibility.EventTypes;

namespace TellaRa.Droid.Activities.AdditionalMasterData
{
    /// <summary>
    /// Listed configuration changes such as rotation and keyboard changes are handled without
    /// recreating the activity, so OnCreate, which consumes the static view model, does not run
    /// again for them.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
           ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Exported = false)]
    public class ProfileAdditionalMasterdataActivity : AulaBaseAppCompatActivity
    {
        private ProgressBar _progressBar;
        private Toolbar _toolbar;
        private ViewGroup _leftBtnToolbar;
        private ViewGroup _rightBtnToolbar;
        private ImageView _rightBtnToolbarImage;
        private TextView _leftBtnToolbarText;
        private TextView _rightBtnToolbarText;
        private TextView _titleToolbar;
        private TextView _noDataTextView;
        private TextView _revisionHistoryTextView;

        /// <summary>
        /// One block per entry of AdditionalMasterData, in the same order; built only when a load
        /// returns data.
        /// </summary>
        List<AdditionalMasterDataInstitutionProfileView> _contentViews;
        /// <summary>
        /// Wrapper whose AllowClicks flag blocks touches on the content while loading or saving.
        /// </summary>
        private ClickIntercepterLinearLayout _clickableContentWrapper;
        private LinearLayout _content;
        AdditionalMasterDataViewModel _additionalMasterDataVM;
        /// <summary>
        /// Hand-off slot between NewIntent and OnCreate; it holds a single view model, so a second
        /// NewIntent before OnCreate replaces the first.
        /// </summary>
        private static AdditionalMasterDataViewModel _staticVm;

        private bool _isEditMode;
        private string _nameOfAnothersProfile;

        /// <summary>
        /// Registered with OnBackPressedDispatcher in OnCreate and removed in OnDestroy, and also
        /// removed just before a back press is passed on.
        /// </summary>
        private BackButtonPressedHandler _backHandler;

        /// <summary>
        /// The view model is not put into the intent's extras; it is stored statically for the next
        /// OnCreate to pick up.
        /// </summary>
        public static Intent NewIntent(Context context, AdditionalMasterDataViewModel vm)
        {
            var intent = new Intent(context, typeof(ProfileAdditionalMasterdataActivity));
            _staticVm = vm;
            return intent;
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before any layout or view model work when State reports the app as
            // destroyed.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;

            SetContentView(Resource.Layout.AdditionalMasterdataActivity);
            _additionalMasterDataVM = _staticVm;
            // Cleared right after being taken so the static field does not keep the view model
            // alive.
            _staticVm = null;
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            // Registering this callback makes every back press reach OnBackButtonPressed first.
            OnBackPressedDispatcher.AddCallback(_backHandler);
            BindView();
            _progressBar.Visibility = ViewStates.Visible;
            _clickableContentWrapper.AllowClicks = false;
            await OnCreateView();
            // Runs after OnCreateView has already applied view mode, so for read-only users it
            // hides the toolbar buttons that view mode showed and hides the right button's subtree
            // from accessibility services.
            if (!_additionalMasterDataVM.CanEdit)
            {
                _leftBtnToolbarText.Visibility = ViewStates.Gone;
                _rightBtnToolbarText.Visibility = ViewStates.Gone;
                _rightBtnToolbarImage.Visibility = ViewStates.Gone;
                _rightBtnToolbar.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            }
            _progressBar.Visibility = ViewStates.Gone;
            _clickableContentWrapper.AllowClicks = true;
        }

        private async Task OnCreateView()
        {
            // Loading uses the same progress state as saving: toolbar buttons disabled, spinner
            // shown, content clicks blocked.
            StartSavingProgress();
            var result = await _additionalMasterDataVM.LoadAdditionalMasterData();
            // After the awaited load, nothing more is touched when CheckIfShouldContinue returns
            // false.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            _titleToolbar.Text = AdditionalMasterDataViewModel.TEXT_PROFILE_TITLE;
            _revisionHistoryTextView.Text = MasterDataRevisionPageViewModel.TEXT_REVISION_HISTORY_TITLE;
            _revisionHistoryTextView.ContentDescription = MasterDataRevisionPageViewModel.TEXT_REVISION_HISTORY_TITLE.ToLower();

            // No data means a failed load, an empty list, or a first entry without responses. Only
            // the first entry's responses are checked, so [0 responses, 3 responses] still counts
            // as no data.
            if (!result ||
                !_additionalMasterDataVM.AdditionalMasterData.Any() ||
                !_additionalMasterDataVM.AdditionalMasterData.First().AdditionalDataResponses.Any())
            {
                // For another person's profile (OtherProfileId set), a dialog is shown and its OK
                // button closes the activity; for the user's own profile an inline message is
                // shown instead.
                if (_additionalMasterDataVM.OtherProfileId.HasValue)
                {
                    new CustomDialog(this, AdditionalMasterDataViewModel.TEXT_PROFILE_TITLE, AdditionalMasterDataViewModel.TEXT_NO_DATA_FOUND + " " + _nameOfAnothersProfile, ConfirmBoxTexts.GenericOkBtnTitle, (_, _) => Finish()).Show();
                    EndSavingProgress();
                    return;
                }
                _noDataTextView.Text = AdditionalMasterDataViewModel.TEXT_NO_DATA_FOUND;
                _noDataTextView.Visibility = ViewStates.Visible;
                EndSavingProgress();
                return;
            }

            // A new list on every load; ReloadData empties _content before calling this, so old
            // blocks are not shown twice.
            _contentViews = new List<AdditionalMasterDataInstitutionProfileView>();
            foreach (var data in _additionalMasterDataVM.AdditionalMasterData)
            {
                _contentViews.Add(new AdditionalMasterDataInstitutionProfileView(this, data, _content, _isEditMode, _additionalMasterDataVM));
                _content.AddView(_contentViews.Last());
            }
            // Every successful load ends in view mode, overriding the _isEditMode value that was
            // passed to each block's constructor.
            GoToViewMode(this, null);
            EndSavingProgress();
        }

        private async void SaveChanges(object sender, System.EventArgs e)
        {
            StartSavingProgress();
            // Hides the soft keyboard and drops focus before validating.
            if (CurrentFocus is not null)
            {
                (GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                CurrentFocus.ClearFocus();
            }

            var validationResult = _additionalMasterDataVM.ValidateData();
            // ShowConfirmBox signals a validation problem; the dialog has no callbacks and the
            // screen stays in edit mode without saving.
            if (validationResult.ShowConfirmBox)
            {
                new CustomDialog(this, validationResult, null, null).Show();
                EndSavingProgress();
                return;
            }

            _clickableContentWrapper.AllowClicks = false;
            // Content clicks stay blocked during the save until EndSavingProgress re-enables them.
            var result = await _additionalMasterDataVM.SaveAdditionalMaster();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            // After a successful save the data is reloaded, which rebuilds the blocks and returns
            // to view mode; after a failed save the screen stays in edit mode.
            if (result)
                ReloadData(this, null);

            EndSavingProgress();
        }

        /// <summary>
        /// Restyles the toolbar for editing, shows the cancel button, turns the right button into
        /// Save, rewires listeners, switches every block to edit mode and hides revision history.
        /// </summary>
        private void GoToEditMode(object sender, System.EventArgs e)
        {
            _isEditMode = true;

            _titleToolbar.ContentDescription = AdditionalMasterDataViewModel.TEXT_PROFILE_EDIT_TITLE;
            _leftBtnToolbarText.Text = AdditionalMasterDataViewModel.TEXT_CANCEL_BACK_BTN;
            _rightBtnToolbarText.Text = AdditionalMasterDataViewModel.TEXT_SAVE_BUTTON;
            _content.SetBackgroundColor(Resources.GetColor(Resource.Color.LightGray, Theme));
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.LightGray, Theme));
            _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.DarkBlue, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.DarkBlue, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.DarkBlue, Theme));
            _leftBtnToolbar.Visibility = ViewStates.Visible;
            // Resource id 0 clears the edit icon, so in edit mode the right button shows only its
            // Save text.
            _rightBtnToolbarImage.SetImageResource(0);
            _titleToolbar.SendAccessibilityEvent(EventTypes.ViewFocused);

            // Must run after _isEditMode is set, because SetListeners picks its handlers from that
            // flag.
            SetListeners();

            _contentViews.ForEach(x => x.SetToEditMode());
            _revisionHistoryTextView.Visibility = ViewStates.Gone;
        }

        private void GoToViewMode(object sender, System.EventArgs e)
        {
            if (CurrentFocus is not null)
            {
                (GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                CurrentFocus.ClearFocus();
            }

            _isEditMode = false;
            _rightBtnToolbarText.Text = AdditionalMasterDataViewModel.TEXT_EDIT_BUTTON;
            // The title's content description is its visible text in lowercase.
            _titleToolbar.ContentDescription = _titleToolbar.Text.ToLower();
            _content.SetBackgroundColor(Resources.GetColor(Resource.Color.LightGray, Theme));
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.DarkBlue, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.White, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.White, Theme));
            // Invisible rather than Gone, so the left button keeps its space in the toolbar
            // layout.
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _rightBtnToolbarImage.SetImageResource(Resource.Drawable.ic_profile_edit);
            _titleToolbar.SendAccessibilityEvent(EventTypes.ViewFocused);

            SetListeners();

            _contentViews.ForEach(x => x.SetToViewMode());
            // Revision history appears only in view mode and only when the view model allows it.
            Utils.Utils.SetVisibility(_revisionHistoryTextView, _additionalMasterDataVM.ShouldShowRevisionButton);
        }

        /// <summary>
        /// Removing before adding keeps one revision-history handler however often this runs. The
        /// right button swaps between GoToEditMode and SaveChanges depending on _isEditMode.
        /// </summary>
        private void SetListeners()
        {
            _revisionHistoryTextView.Click -= OnRevisionHistoryButtonClicked;
            _revisionHistoryTextView.Click += OnRevisionHistoryButtonClicked;

            if (_isEditMode)
            {
                _leftBtnToolbar.Click += CancelPressed;
                _rightBtnToolbar.Click -= GoToEditMode;
                _rightBtnToolbar.Click += SaveChanges;
            }
            else
            {
                _rightBtnToolbar.Click -= SaveChanges;
                _rightBtnToolbar.Click += GoToEditMode;
                _leftBtnToolbar.Click -= CancelPressed;
            }
        }

        private void OnRevisionHistoryButtonClicked(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(AdditionalDataRevisionPageActivity));
            StartActivity(intent);
        }

        private void CancelPressed(object sender, EventArgs e)
        {
            // Sends cancel through the dispatcher so it takes the same path as a system back
            // press, ending in OnBackButtonPressed.
            OnBackPressedDispatcher.OnBackPressed();
        }

        private void BindView()
        {
            _progressBar = FindViewById<ProgressBar>(Resource.Id.ProfileAdditionalMasterdProgressBar);
            _toolbar = FindViewById<Toolbar>(Resource.Id.ProfileAdditionalMasterdToolbar);
            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.ProfileAdditionalMasterdToolbarLeftBtn);
            _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.ProfileAdditionalMasterdToolbarLeftBtnTextView);
            _rightBtnToolbarImage = _toolbar.FindViewById<ImageView>(Resource.Id.ProfileAdditionalMasterdToolbarRightBtnImageView);
            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.ProfileAdditionalMasterdToolbarRightBtn);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.ProfileAdditionalMasterdToolbarRightBtnTextView);
            _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.ProfileAdditionalMasterdToolbarTitleView);
            _noDataTextView = FindViewById<TextView>(Resource.Id.ProfileAdditionalMasterdNoDataTextView);
            _revisionHistoryTextView = FindViewById<TextView>(Resource.Id.profileAddMasterdataRevisionHistoryTextView);
            _content = FindViewById<LinearLayout>(Resource.Id.ProfileAdditionalMasterdContent);
            _clickableContentWrapper = FindViewById<ClickIntercepterLinearLayout>(Resource.Id.ProfileAdditionalMasterdContentWrapper);
        }

        /// <summary>
        /// In edit mode the view model decides whether leaving needs confirmation; the dialog's
        /// callback is ReloadData, which discards edits by reloading. If no confirmation is needed,
        /// the screen returns straight to view mode. Otherwise the back press closes the screen.
        /// </summary>
        public void OnBackButtonPressed()
        {
            if (_isEditMode && this != null)
            {
                if (CurrentFocus is not null)
                {
                    (GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                    CurrentFocus.ClearFocus();
                }
                var validationResult = _additionalMasterDataVM.BackPressedFromEditMode();
                if (validationResult.ShowConfirmBox)
                {
                    new CustomDialog(this, validationResult, ReloadData, null).Show();
                    return;
                }
                GoToViewMode(this, new EventArgs());
            }
            else
            {
                // The handler is removed first so the re-dispatched back press reaches the default
                // handling instead of calling this method again.
                _backHandler?.Remove();
                OnBackPressedDispatcher.OnBackPressed();
            }
        }

        /// <summary>
        /// Its signature matches the dialog callback. OnCreateView is started without being
        /// awaited, so this returns before the reload finishes.
        /// </summary>
        private void ReloadData(object sender, bool? e)
        {
            _content.RemoveAllViews();
            OnCreateView();
        }

        /// <summary>
        /// Disables both toolbar buttons, shows the spinner and blocks content clicks;
        /// EndSavingProgress undoes each of these.
        /// </summary>
        private void StartSavingProgress()
        {
            _leftBtnToolbar.Enabled = false;
            _rightBtnToolbar.Enabled = false;
            _progressBar.Visibility = ViewStates.Visible;
            _clickableContentWrapper.AllowClicks = false;
        }

        private void EndSavingProgress()
        {
            _leftBtnToolbar.Enabled = true;
            _rightBtnToolbar.Enabled = true;
            _progressBar.Visibility = ViewStates.Gone;

            _clickableContentWrapper.AllowClicks = true;
        }
    }
}
