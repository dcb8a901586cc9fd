/*
 * Shows the consents of the signed-in user's institution profiles, or of the profile whose id
 * arrives in the intent, and switches between a read-only mode and an edit mode. OnCreate binds
 * the views, then LoadData asks ConsentViewModel for the consents and builds the list in the mode
 * given by its EditMode flag. Each mode rebuilds the toolbar colours and texts, rewires the
 * toolbar click handlers and sets a new ConsentListAdapter on the list. Saving or cancelling
 * clears EditMode and calls LoadData again, so every mode change passes through a fresh load.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Consent;
using System;
using System.Linq;
using System.Threading.Tasks;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Environment = System.Environment;

namespace TellaRa.Droid.Activities.UserProfile.Consents
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Keyboard)]
    public class ConsentActivity : AulaBaseAppCompatActivity
    {
        private ListView _consentsListView;
        private ConsentListAdapter _consentsAdapter;
        /// <summary>
        /// Shared with every ConsentListAdapter built here, so the adapter and the activity read
        /// and change the same consent data and EditMode flag.
        /// </summary>
        private ConsentViewModel _consentsVM = new ConsentViewModel();
        private Toolbar _tbConsents;
        private ViewGroup _leftBtnToolbar, _rightBtnToolbar;
        private ImageView _rightBtnToolbarImage;
        private TextView _leftBtnToolbarText, _rightBtnToolbarText, _titleToolbar;
        private ProgressBar _progressBar;
        /// <summary>
        /// Starts true, so the first SetListeners(false) call detaches the edit-mode handlers and
        /// attaches GoToEditMode.
        /// </summary>
        private bool _lastModeWasEdit = true;
        /// <summary>
        /// Stays -1 when the intent has no "ConsentById" extra, and the view model is then left on
        /// its default profile.
        /// </summary>
        private long institutionProfileId;


        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when State reports the app as destroyed, so no layout is inflated and
            // nothing is loaded.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.screen_consent);

            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            institutionProfileId = Intent.GetLongExtra("ConsentById", -1);
            if (institutionProfileId != -1)
            {
                _consentsVM.SetOtherProfileId(institutionProfileId);
            }

            // Must run before LoadData, which uses the progress bar, toolbar and list fields set
            // in InitViews.
            InitViews();
            await LoadData();
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            // Moves focus to the toolbar title each time the screen resumes.
            _tbConsents.RequestFocusOnView(_titleToolbar);
        }

        /// <summary>
        /// Event-handler signature; it only tells the current adapter to rebind its rows from the
        /// view model.
        /// </summary>
        private void UpdateData(object sender, EventArgs e)
        {
            _consentsAdapter.NotifyDataSetChanged();
        }

        private void InitViews()
        {
            _consentsListView = FindViewById<ListView>(Resource.Id.linearview_consentslistview);

            _tbConsents = FindViewById<Toolbar>(Resource.Id.appToolbar);

            _leftBtnToolbar = _tbConsents.FindViewById<ViewGroup>(Resource.Id.appToolbar_leftButton);
            _leftBtnToolbarText = _tbConsents.FindViewById<TextView>(Resource.Id.appToolbar_leftButton_text);

            _rightBtnToolbarImage = _tbConsents.FindViewById<ImageView>(Resource.Id.appToolbar_rightButton_image);
            _rightBtnToolbar = _tbConsents.FindViewById<ViewGroup>(Resource.Id.appToolbar_rightButton);
            _rightBtnToolbarText = _tbConsents.FindViewById<TextView>(Resource.Id.appToolbar_rightButton_text);

            _titleToolbar = _tbConsents.FindViewById<TextView>(Resource.Id.appToolbar_title);
            _titleToolbar.Focusable = true;


            _tbConsents.SetBackgroundColor(Resources.GetColor(Resource.Color.baseColor, Theme));
            _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.textLight, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.textLight, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.textLight, Theme));
            _consentsListView.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundNeutral, Theme));

            _titleToolbar.Text = ConsentViewModel.TEXT_TITLE;

            // Uses Invisible rather than Gone, so the right button keeps its space in the toolbar
            // when editing is not allowed.
            _rightBtnToolbar.Visibility = _consentsVM.AllowToEdit ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Shows the progress bar, loads the consents, then builds the list in edit or view mode.
        /// It returns early if the load failed (a null result counts as failed), if there are no
        /// profiles, or if no profile has any consent responses.
        /// </summary>
        private async Task LoadData()
        {
            _progressBar.Visibility = ViewStates.Visible;
            var serviceOperation = await _consentsVM.LoadConsents();

            // If this returns false, the method stops before touching any view, and the progress
            // bar stays visible.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            _progressBar.Visibility = ViewStates.Gone;
            if (!serviceOperation.GetValueOrDefault() || !_consentsVM.InstitutionProfileConsents.Any()
                || !(_consentsVM.InstitutionProfileConsents?.Any(x => x.ConsentResponsesViewModel.Any())).GetValueOrDefault())
            {
                return;
            }

            if (_consentsVM.EditMode)
            {
                CreateEditMode();
            }
            else
            {
                CreateViewMode(this, new EventArgs());
            }
        }

        /// <summary>
        /// Swaps the toolbar click handlers only when the mode actually changes, which keeps each
        /// handler attached at most once. In edit mode, left cancels and right saves; in view mode,
        /// right enters edit mode and left has no handler.
        /// </summary>
        private void SetListeners(bool isEditMode)
        {
            if (isEditMode && !_lastModeWasEdit)
            {
                _leftBtnToolbar.Click += GoToViewMode;
                _rightBtnToolbar.Click -= GoToEditMode;
                _rightBtnToolbar.Click += SaveChanges;
                _lastModeWasEdit = true;
            }
            else if (!isEditMode && _lastModeWasEdit)
            {
                _rightBtnToolbar.Click -= SaveChanges;
                _rightBtnToolbar.Click += GoToEditMode;
                _leftBtnToolbar.Click -= GoToViewMode;
                _lastModeWasEdit = false;
            }
        }

        /// <summary>
        /// Enters edit mode only when the view model's edit-access check passes. Otherwise it shows
        /// a step-up warning dialog whose buttons have no callbacks.
        /// </summary>
        private void GoToEditMode(object sender, EventArgs e)
        {
            if (_consentsVM.DoesUserFulfillEditAccessRequirements())
            {
                _consentsVM.EditMode = true;
                CreateEditMode();
            }
            else
            {
                new CustomDialog(this, ConsentViewModel.TEXT_WARNING_TITLE, ConsentViewModel.TEXT_STEP_UP_WARNING,
                    ConsentViewModel.TEXT_OK_BUTTON,
                    null,
                    ConsentViewModel.TEXT_CANCEL_BACK_BTN, null)
                    .Show();
            }
        }

        /// <summary>
        /// Cancels editing. If any answer was changed, it asks for confirmation first and passes
        /// GoBackWithoutSaving as the confirm callback.
        /// </summary>
        private void GoToViewMode(object sender, EventArgs e)
        {
            if (_consentsAdapter.HasConsentsBeenChanged())
            {
                new CustomDialog(this, ConsentViewModel.TEXT_WARNING_TITLE,
                    $"{ConsentViewModel.TEXT_WARNING_CANCEL_LINE_1}{Environment.NewLine}{ConsentViewModel.TEXT_WARNING_CALCEL_LINE_2}",
                    ConsentViewModel.TEXT_YES_NO_BUTTON, GoBackWithoutSaving,
                    ConsentViewModel.TEXT_CANCEL_BACK_BTN, null)
                    .Show();
            }
            else
            {
                GoBackWithoutSaving(sender, null);
            }
        }

        /// <summary>
        /// Clears EditMode and reloads the data; LoadData then sees EditMode false and rebuilds the
        /// list in view mode.
        /// </summary>
        private void GoBackWithoutSaving(object sender, bool? a)
        {
            _consentsVM.EditMode = false;
            LoadData();
        }

        /// <summary>
        /// Uses the edit colour scheme (neutral background with base-colour text), shows the cancel
        /// button and hides the right-button image. A new adapter is created so every row rebinds
        /// with the edit controls visible.
        /// </summary>
        private void CreateEditMode()
        {
            SetListeners(true);
            _leftBtnToolbarText.Text = ConsentViewModel.TEXT_CANCEL_BACK_BTN;
            _rightBtnToolbarText.Text = ConsentViewModel.TEXT_SAVE_BUTTON;
            _consentsListView.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundNeutralAlt, Theme));
            _tbConsents.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundNeutralAlt, Theme));
            _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.baseColor, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.baseColor, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.baseColor, Theme));
            _leftBtnToolbar.Visibility = ViewStates.Visible;
            Utils.Utils.SetVisibility(_rightBtnToolbarImage, false);

            // A new adapter is needed because row layout depends on EditMode, which the adapter
            // reads on every bind.
            _consentsAdapter = new ConsentListAdapter(_consentsVM, this, false);
            _consentsListView.Adapter = _consentsAdapter;
            _consentsListView.RequestFocusOnView(_titleToolbar);
        }

        /// <summary>
        /// Restores the base-colour toolbar with light text, hides the left button and shows the
        /// change icon on the right button. It then rebinds the list through a new adapter.
        /// </summary>
        private void CreateViewMode(object sender, EventArgs e)
        {
            SetListeners(false);

            _rightBtnToolbarText.Text = ConsentViewModel.TEXT_EDIT_BUTTON;

            _consentsListView.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundNeutral, Theme));
            _tbConsents.SetBackgroundColor(Resources.GetColor(Resource.Color.baseColor, Theme));
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.textLight, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.textLight, Theme));
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _rightBtnToolbarImage.SetImageResource(Resource.Drawable.ic_change);

            Utils.Utils.SetVisibility(_rightBtnToolbarImage, true);

            _consentsAdapter = new ConsentListAdapter(_consentsVM, this, false);
            _consentsListView.Adapter = _consentsAdapter;
        }

        /// <summary>
        /// Right-button handler in edit mode; it proceeds to saving only if CheckIfShouldContinue
        /// allows it.
        /// </summary>
        private async void SaveChanges(object sender, EventArgs e)
        {
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            ConfirmSaveChanges();
        }

        /// <summary>
        /// Saves through the view model. On success it leaves edit mode and reloads; on failure the
        /// screen stays in edit mode with the user's choices kept.
        /// </summary>
        private async void ConfirmSaveChanges()
        {
            _progressBar.Visibility = ViewStates.Visible;
            var result = await _consentsVM.SaveChanges(false);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            if (result)
            {
                _consentsVM.EditMode = false;
                await LoadData();
            }

            // Reached after both success and failure, so the progress bar is hidden either way
            // unless the continue check returned early.
            _progressBar.Visibility = ViewStates.Gone;
        }
    }
}
