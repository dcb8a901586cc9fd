/*
 * Shows one vacation absence report as a toolbar over a list, and switches it between creating,
 * read-only viewing and editing. The caller hands over the view model and the child through the
 * static fields, and the mode and vacation id through intent extras. OnCreate moves these into
 * instance fields and binds the views. FetchData then loads an existing vacation, builds the
 * adapter and records the model state that later dirty checks compare against. Toolbar clicks
 * save, change the mode or leave, and each mode change is pushed into the adapter before the
 * toolbar is refreshed and the list rebound.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.DTOs.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    /// <summary>
    /// Listing keyboard, orientation and screen size changes means those changes do not recreate
    /// the activity; a recreation would run OnCreate again after the static hand-off fields have
    /// already been cleared.
    /// </summary>
    [Android.App.Activity(Theme = "@style/AulaFormLightBackgroundAppCompatTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize, Exported = false, WindowSoftInputMode = Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustPan)]
    public class AbsenceVacationActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Must be set by the caller before each launch; OnCreate reads it once and clears it.
        /// </summary>
        public static ParentsVacationComeGoViewModel VacationViewModel;
        /// <summary>
        /// Handed over like the view model. When null, the custody checks leave the buttons
        /// visible, but opening an existing vacation needs it, since its id and name become the
        /// entry's only child.
        /// </summary>
        public static ParentDailyOverviewInstitutionProfileDto Child;

        private RecyclerView _childSwitchRecyclerView;
        /// <summary>
        /// The entry shown and edited. The adapter and its cells hold this same object, so edits in
        /// the cells land here directly and are what OnSave sends.
        /// </summary>
        private VacationEntryViewModel _childrensVacation;
        private ParentsVacationComeGoViewModel _vacationViewModel;
        private ParentDailyOverviewInstitutionProfileDto _child;
        private AbsenceVacationRecyclerViewAdapter _recyclerViewAdapter;
        private ProgressBar _progressBar;
        private TextView _beAwareText;
        private TextView _deleteBtn;
        private Toolbar _toolbar;
        private ViewGroup _leftBtnToolbar;
        private TextView _leftBtnToolbarText;
        private ViewGroup _rightBtnToolbar;
        private TextView _rightBtnToolbarText;
        private TextView _titleToolbar;
        private ImageView _toolbarButtonLeftImageView;
        /// <summary>
        /// _isCreateMode makes saving add a new vacation instead of updating _vacationId;
        /// _isEditMode makes the fields editable and turns the right button into Save.
        /// </summary>
        private bool _isCreateMode;
        private bool _isEditMode;
        /// <summary>
        /// -1, the default when the extra is missing, means there is no existing vacation to load.
        /// </summary>
        private long _vacationId;
        private List<string> _childNameList;
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper(null);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the base reports the app state as destroyed, setup stops before any view or
            // hand-off field is touched.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            _isCreateMode = Intent.GetBooleanExtra("IsCreateMode", false);
            _isEditMode = Intent.GetBooleanExtra("IsEditMode", false);
            _vacationId = Intent.GetLongExtra("VacationId", -1);


            SetContentView(Resource.Layout.activity_absence_use_childrens_vacation);
            _vacationViewModel = VacationViewModel;

            
            // Cleared after copying, so a later launch that does not set it again gets null.
            VacationViewModel = null;

            _child = Child;
            Child = null;

            // Starting values for create mode; PopulateFieldsIfEditModeAsync replaces both when an
            // existing vacation is opened.
            _childrensVacation = _vacationViewModel.GetNewVacationEntry();
            _childNameList = _vacationViewModel.GetChildNameList;
            // Views must be bound before CreateView sets texts and handlers; the adapter is only
            // built in FetchData, once the entry to show is final.
            BindView();

            CreateView();
            FetchData();
        }

        private void SetRecyclerView()
        {
            // Takes the current entry and name list, so this must run after
            // PopulateFieldsIfEditModeAsync has replaced them.
            _recyclerViewAdapter = new AbsenceVacationRecyclerViewAdapter(_childNameList, _childrensVacation, Theme, _isCreateMode, _isEditMode);
            var layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            _childSwitchRecyclerView.SetAdapter(_recyclerViewAdapter);
            _childSwitchRecyclerView.SetLayoutManager(layoutManager);

        }

        private void BindView()
        {
            _progressBar = FindViewById<ProgressBar>(Resource.Id.GenericActivityProgressBar);

            _childSwitchRecyclerView = FindViewById<RecyclerView>(Resource.Id.childVacationSwitchRecyclerView);
            _beAwareText = FindViewById<TextView>(Resource.Id.beAwareText);
            _deleteBtn = FindViewById<TextView>(Resource.Id.deleteBtn);

            _toolbar = FindViewById<Toolbar>(Resource.Id.genericActivityToolbar);
            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbarLeftBtn);
            _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.toolbarLeftBtnText);
            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbarRightBtn);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.toolbarRightBtnText);
            _titleToolbar = _toolbar.FindViewById<TextView>((Resource.Id.toolbarTitle));
        }

        private void CreateView()
        {
            SetupToolbarTitles();
            _beAwareText.Text = ParentsVacationComeGoViewModel.TEXT_ABSENCE_REPORT_VACATION_TEXT;
            _deleteBtn.Text = ParentsVacationComeGoViewModel.DELETE_BTN_TEXT;

            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.ui_white, Theme));

            _deleteBtn.Click += OnDeleteClick;
            // Hidden while creating and when the known child lacks custody or extended access; a
            // null child leaves it visible.
            _deleteBtn.Visibility = _isCreateMode || (_child != null && !ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_child.Id))
                ? ViewStates.Gone
                : ViewStates.Visible;

            _rightBtnToolbarText.Click += OnToolbarRightButtonClick;
            _leftBtnToolbar.Click += OnToolbarLeftButtonClick;
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();

            _toolbar.RequestFocusOnView(_titleToolbar);
        }

        private void SetupToolbarTitles()
        {
            // Cancel is offered only while editing; Invisible keeps its space in the toolbar.
            _leftBtnToolbar.Visibility = _isEditMode ? ViewStates.Visible : ViewStates.Invisible;
            _leftBtnToolbarText.Text = ParentsComeGoViewModel.TEXT_CANCEL_BTN;

            _rightBtnToolbar.Visibility = _child != null && !ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_child.Id)
                ? ViewStates.Invisible
                : ViewStates.Visible;
            _rightBtnToolbarText.Text = _isEditMode ? ParentsComeGoViewModel.TEXT_SAVE_BTN : ParentsComeGoViewModel.TEXT_EDIT_BTN;

            // Not editing shows the plain vacation label, editing an existing vacation shows the
            // edit title, and editing in create mode shows the report title.
            _titleToolbar.Text = !_isEditMode
                ? ParentsComeGoViewModel.TEXT_VACATION_LABEL
                : !_isCreateMode
                    ? ParentsVacationComeGoViewModel.TEXT_ABSENCE_REPORT_EDIT_VACATION_TITLE
                    : ParentsVacationComeGoViewModel.TEXT_ABSENCE_REPORT_VACATION_TITLE;

            // Lower-cased copies of the visible texts become accessibility descriptions; they are
            // recomputed on every mode change.
            _titleToolbar.ContentDescription = _titleToolbar.Text.ToLower();
            _rightBtnToolbarText.ContentDescription = _rightBtnToolbarText.Text.ToLower();
            _leftBtnToolbarText.ContentDescription = _leftBtnToolbarText.Text.ToLower();
        }

        private void OnToolbarRightButtonClick(object sender, EventArgs e)
        {
            // One tap either saves the current edits or opens the form for editing.
            _stressClickHelper.Run(async () =>
            {
                if (_isEditMode)
                {
                    await OnSave();
                }
                else
                {
                    GoToEditMode();
                }
            });
        }

        private void GoToEditMode()
        {
            _leftBtnToolbar.Visibility = ViewStates.Visible;
            _isEditMode = true;
            // Entering edit mode from read-only always targets the stored vacation, so a later
            // save goes through UpdateVacation.
            _isCreateMode = false;

            UpdateRecyclerViewAdapter();
        }

        private void GoToReadOnlyMode()
        {
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _isEditMode = false;
            _isCreateMode = false;

            UpdateRecyclerViewAdapter();
        }

        private void UpdateRecyclerViewAdapter()
        {
            // The adapter flags change first, so the rebind below reads the new mode. The view
            // refresh is marshalled to the main thread because this is also reached after the
            // awaited save.
            _recyclerViewAdapter.EditOrCreateModeHasChanged(_isCreateMode, _isEditMode);
            ThreadingUtils.ExecuteOnMainThread(() => 
            { 
                SetupToolbarTitles();
                // A full rebind calls each cell's SetData. This reapplies the enabled states and,
                // in the content cell, snapshots the values that Cancel later restores.
                _recyclerViewAdapter.NotifyDataSetChanged();
            });
        }

        private async Task OnSave()
        {
            AndroidKeyboardUtils.HideKeyboard(this);

            ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Visible);

            // Create mode adds the entry; otherwise the vacation identified by _vacationId is
            // updated.
            bool success = _isCreateMode ? await _vacationViewModel.AddVacation(_childrensVacation) : await _vacationViewModel.UpdateVacation(_childrensVacation, _vacationId);

            ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Gone);

            // On failure nothing changes: the screen stays in edit mode with the user's values.
            if (success)
            {
                if (_isCreateMode)
                {
                    Finish();
                    
                }
                else
                {
                    GoToReadOnlyMode();
                }
            }
        }

        private void OnLeftButtonPressed()
        {
            // Cancel while creating, or Back while read-only, closes the screen; cancel while
            // editing a stored vacation reverts the form instead.
            if (_isCreateMode || !_isEditMode)
            {
                Finish();
            }
            else
            {
                // Only holders currently attached to the RecyclerView are reached. The content
                // cell implements IResetable and restores the values it snapshotted at its last
                // bind.
                Enumerable.Range(0, _childSwitchRecyclerView.ChildCount)
                    .Select(i => _childSwitchRecyclerView.GetChildViewHolder(_childSwitchRecyclerView.GetChildAt(i)))
                    .Where(item => item is IResetable)
                    .Cast<IResetable>()
                    .ForEach(item => item.Reset());

                GoToReadOnlyMode();
            }
        }

        private void OnToolbarLeftButtonClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(async () =>
            {
                AndroidKeyboardUtils.HideKeyboard(this);

                if (_isEditMode)
                {
                    // Dirty is judged against the state recorded by MarkModelState in FetchData.
                    // Leaving a dirty form needs confirmation, and declining keeps the user in the
                    // form.
                    if (_childrensVacation.CheckModelIsDirty())
                    {
                        if (await _vacationViewModel.ShowLeaveScreenWarning())
                            OnLeftButtonPressed();
                    }
                    else
                    {
                        OnLeftButtonPressed();
                    }
                }
                else OnLeftButtonPressed();

            });
        }

        private async Task PopulateFieldsIfEditModeAsync()
        {
            // There is nothing to load for a new entry or when no id was passed.
            if (_isCreateMode || _vacationId == -1) return;

            _childrensVacation = await _vacationViewModel.GetVacationById(_vacationId);
            if (_childrensVacation == null)
            {
                // A missing vacation closes the screen; FetchData then sees the null entry and
                // skips building the list.
                Finish();
                return;
            }

            // A stored vacation is shown for the one handed-over child only, so the list gets a
            // single regarding row followed by the content cell.
            _childrensVacation.ChildIds = new List<long> { _child.Id };
            _childNameList = new List<string> { _child.Name };
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(async () =>
            {
                AndroidKeyboardUtils.HideKeyboard(this);

                // The spinner is shown before the confirmation dialog and hidden afterwards either
                // way, so declining hides it too.
                ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Visible);

                bool isShowDeleteWarningAccepted = await _vacationViewModel.ShowDeleteWarning();
                bool isDeleted = false;
                if (isShowDeleteWarningAccepted)
                {
                    isDeleted = await _vacationViewModel.DeleteVacation(_vacationId);
                }
                
                ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Gone);

                if (isDeleted)
                {
                    Finish();
                }
            });
        }

        /// <summary>
        /// async void, started from OnCreate without being awaited: OnCreate returns before the
        /// vacation is loaded, and the list appears later.
        /// </summary>
        private async void FetchData()
        {
            await PopulateFieldsIfEditModeAsync();
            if (_childrensVacation == null) return;

            SetRecyclerView();

            // Recorded after the adapter is attached and becomes the baseline for
            // CheckModelIsDirty.
            _childrensVacation.MarkModelState();
        }
    }
}
