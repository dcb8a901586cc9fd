/*
 * Shows a vacation registration request for a child (dates, deadline, notes and a list of rows
 * driven by ForcedRegisterVacationAdapter) and lets the user fill it in and send it. NewIntent
 * leaves the view model and the starting mode in static fields, and OnCreate takes the model over
 * and clears the static reference. OnCreate then builds the views, loads the data and narrows edit
 * mode using the model's CanSpecifyVacation. ChangeEditMode switches between read and edit mode by
 * restyling the toolbar, rewiring its click handlers and refreshing the adapter. Save, cancel and
 * back all copy the note editor into the model first, and ask before leaving when there are
 * unsaved edits.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.Services.Singleton;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, WindowSoftInputMode = SoftInput.StateHidden)]
    public class GuardianRegisterVacationOnEmployeeRequestActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Passes the model from NewIntent to OnCreate, which reads it once and sets it back to
        /// null; OnCreate returns early when it is null.
        /// </summary>
        static ForcedRegisterVacationViewModel _singletonModel;

        /// <summary>
        /// Static, so it is shared by every instance of this screen. NewIntent sets it, OnCreate
        /// narrows it and ChangeEditMode flips it.
        /// </summary>
        static bool _isEditMode;
        static long _responseId;
        static Context _context;
        /// <summary>
        /// Set while ChangeEditMode is running so that a nested call returns without toggling the
        /// mode a second time.
        /// </summary>
        bool _viewModeChangeSemaphore;

        Toolbar _toolbar;
        TextView _toolbarTv;
        ViewGroup _leftBtnToolbar;
        TextView _leftBtnToolbarText;
        ViewGroup _rightBtnToolbar;
        TextView _rightBtnToolbarText;
        ImageView _rightBtnToolbarImage;
        TextView _titleTv;
         
        RecyclerView _timeslotRv;        
        ViewGroup _pbLoading;

        EditText _noteEditor;
        TextView _noteTitleTv;
        OutOfBoundCatchingLinearLayoutManager _mLayoutManager;
       
        ForcedRegisterVacationViewModel _registerVacationViewModel;
        ForcedRegisterVacationAdapter _adapter;

        LinearLayout _layoutDeadline;
        TextView _tvDeadlineTitle;
        TextView _tvDeadlineValue;

        TextView _fromDateTitleLabel;
        TextView _fromDateContentLabel;
        TextView _toDateTitleLabel;
        TextView _toDateContentLabel;
        TextView _descriptionLabel;
        TextView _summaryLabel;
        LinearLayout _summaryLayout;
        TextView _nameLabel;

        AulaValidationErrorTextLayout _overviewValidationFieldErrorView;

        BackButtonPressedHandler _backHandler;

        /// <summary>
        /// Employees keep the requested mode. For anyone else, when the model has a child
        /// institution profile id, edit mode also needs custody or extended access to that child.
        /// For example, a guardian with isEditMode true and no custody of that child gets false.
        /// With no child id, the requested value is used.
        /// </summary>
        public static Intent NewIntent(Context context, ForcedRegisterVacationViewModel model, bool isEditMode = true, long responseId = -1)
        {
            var intent = new Intent(context, typeof(GuardianRegisterVacationOnEmployeeRequestActivity));
            _singletonModel = model;
            _responseId = responseId;
            _context = context;

            if (ProfileManager.Instance.IsEmployee())
            {
                _isEditMode = isEditMode;
                return intent;
            }
           
            _isEditMode = (model.ChildInstitutionProfileId != null) ? isEditMode && ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(model.ChildInstitutionProfileId.Value) : isEditMode;

            return intent;
        }

        /// <summary>
        /// The order of calls matters. The adapter must exist before LoadData, which refreshes it.
        /// The toolbar views must exist before RegisterEvents, BindControlsFromViewModel and
        /// SetTextsAndImages, because all three use them. MarkModelState runs last, after every
        /// control has been bound.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when the helper reports the activity as destroyed, or when no model was
            // passed in through NewIntent.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed || _singletonModel == null)
                return;

            _registerVacationViewModel = _singletonModel;
            // Clearing the static reference means a later launch that skips NewIntent cannot pick
            // up this model.
            _singletonModel = null;

            SetContentView(Resource.Layout.GuardianRegisterVacationOnEmployeeRequestActivity);

            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            // Sends system back presses to OnBackButtonPressed while this handler stays
            // registered.
            OnBackPressedDispatcher.AddCallback(_backHandler);

            SetupViews();
            SetupAdapter();
            await LoadData();

            // CanSpecifyVacation is read only after loading. The adapter was built with the
            // earlier value, so it is updated and redrawn here.
            _isEditMode = _isEditMode && _registerVacationViewModel.CanSpecifyVacation;
            _adapter._isEditMode = _isEditMode;
            _adapter.NotifyDataSetChanged();

            CreateToolbar();
            RegisterEvents();

            BindControlsFromViewModel();
            SetTextsAndImages();


            SetupValidations();

            _registerVacationViewModel.MarkModelState();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            
            base.OnDestroy();
        }

        /// <summary>
        /// Shows the loading view while it works. For a non-employee whose request still lacks an
        /// answer, it first checks whether the request has been answered and finishes the screen if
        /// so. Finish does not stop this method, so the request data is still loaded and the
        /// adapter refreshed.
        /// </summary>
        async Task LoadData()
        {
            _pbLoading.Visibility = ViewStates.Visible;

            if (_registerVacationViewModel.IsMissingAnswer && !ProfileManager.Instance.IsEmployee())
            {
                await CheckIsVacationRequestAnswered();
            }

                await _registerVacationViewModel.LoadRegisterVacationRequestData();

            _adapter.NotifyDataSetChanged();

            _pbLoading.Visibility = ViewStates.Gone;
        }

        async Task CheckIsVacationRequestAnswered()
        {
            var result = await _registerVacationViewModel.IsVacationRequestAnswered();

            // After the await, stops here whenever the helper says this activity should not carry
            // on.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            if (result)
            {
                Finish();
            }
        }

        /// <summary>
        /// Handles three cases. If edit mode has unsaved changes, it asks before leaving. If edit
        /// mode has no changes and the screen was not opened from a notification, it drops back to
        /// read mode instead of leaving. Otherwise it leaves.
        /// </summary>
        public async void OnBackButtonPressed()
        {
            BindViewModelFromControls();
            if (_isEditMode && _registerVacationViewModel.CheckModelIsDirty())
            {
                var hasResult = await _registerVacationViewModel.ShowLeaveScreenWarning();

                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                    return;

                if (hasResult)
                {
                    // The callback is removed before the back press is dispatched again. If it
                    // stayed registered, the dispatcher would send the press straight back to this
                    // method.
                    _backHandler?.Remove();

                    OnBackPressedDispatcher.OnBackPressed();
                }
            }
            else
            if (_isEditMode && !_registerVacationViewModel.ShouldUseBackBehaviourForComingFromNotification)
            {
                ChangeEditMode();
            }
            else
            {
                _backHandler?.Remove();

                OnBackPressedDispatcher.OnBackPressed();
            }
        }

        /// <summary>
        /// Called at startup and on every mode switch. Each branch adds the handlers for its own
        /// mode and removes the other mode's handlers, so each button has one subscription per
        /// handler. In read mode the left button gets no click handler from this method.
        /// </summary>
        void RegisterEvents()
        {
            if (_isEditMode)
            {
                _rightBtnToolbar.Click += OnSaveClicked;
                _leftBtnToolbar.Click += OnCancelPressed;

                _rightBtnToolbar.Click -= OnEditClicked;
            }
            else
            {
                _rightBtnToolbar.Click += OnEditClicked;

                _rightBtnToolbar.Click -= OnSaveClicked;
                _leftBtnToolbar.Click -= OnCancelPressed;
            }
        }

        void SetupValidations()
        {
            // Links the general error view to the validation key that the model raises when no
            // choice has been made.
            _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_overviewValidationFieldErrorView, "ShowIsComingAreNotSelectedValidation");
        }

        void BindControlsFromViewModel()
        {
            _noteEditor.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.n_d2gray));
            _noteEditor.Text = _registerVacationViewModel.NoteFromGuardian;
            _noteEditor.Visibility = ViewStates.Visible;

            // Produces text such as "Name (metadata)" and bolds the name part. The label is hidden
            // when the name is null.
            _nameLabel.Text = _registerVacationViewModel.RelatedChildName + " (" + _registerVacationViewModel.RelatedChildMetadata + ")";
            AndroidHtmlUtils.BoldSubStrings(_nameLabel, _registerVacationViewModel.RelatedChildName);
            Utils.Utils.SetVisibility(_nameLabel, _registerVacationViewModel.RelatedChildName != null);

 
            _fromDateTitleLabel.Text = ForcedRegisterVacationViewModel.TEXT_FROM_TITLE;
            _fromDateContentLabel.Text = _registerVacationViewModel.FromDateString;

            _toDateTitleLabel.Text = ForcedRegisterVacationViewModel.TEXT_TO_TITLE;
            _toDateContentLabel.Text = _registerVacationViewModel.ToDateString;

            _tvDeadlineTitle.Text = ForcedRegisterVacationViewModel.TEXT_DEADLINE_TITLE;
            _tvDeadlineValue.Text = _registerVacationViewModel.DeadlineDateString;

            _noteTitleTv.Text = ForcedRegisterVacationViewModel.NOTE_TITLE_TEXT;

            // An empty or null note to guardians hides the description rather than showing a blank
            // block.
            if (!string.IsNullOrEmpty(_registerVacationViewModel.NoteToGuardians))
            {
                _descriptionLabel.Text = _registerVacationViewModel.NoteToGuardians;
                _descriptionLabel.Visibility = ViewStates.Visible;
            }
            else
            {
                _descriptionLabel.Visibility = ViewStates.Gone;
            }

            _titleTv.Text = _registerVacationViewModel.TitleTxt;
            Utils.Utils.SetVisibility(_layoutDeadline, _registerVacationViewModel.ShouldShowResponseDeadline);

            _summaryLabel.Text = ForcedRegisterVacationViewModel.OVER_DEADLINE_OR_NOT_ALLOWED_TO_EDIT_VACATION_REGISTRATION_TEXT;
            Utils.Utils.SetVisibility(_summaryLayout, _registerVacationViewModel.ShouldShowWarningInfoView);

            _toolbarTv.Focusable = true;
            // Invisible rather than Gone, so the toolbar layout keeps the button's space when the
            // screen was opened from a notification.
            _leftBtnToolbar.Visibility = _registerVacationViewModel.ShouldUseBackBehaviourForComingFromNotification? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// Copies the note into the model only while the editor is enabled, so text in a disabled
        /// editor is not written back.
        /// </summary>
        void BindViewModelFromControls()
        {
            if (_noteEditor?.Enabled == true)
            {
                _registerVacationViewModel.NoteFromGuardian = _noteEditor.Text;
            }
        }

        void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.my_toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.n_d1white);

            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _toolbarTv = _toolbar.FindViewById<TextView>(Resource.Id.toolbar_title);

            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbar_edit_cta);
            _rightBtnToolbarImage = _toolbar.FindViewById<ImageView>(Resource.Id.rigt_btn_toolbar_image);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.right_btn_toolbar_txt);

            // In read mode the right button opens edit mode. It is hidden when the deadline has
            // passed or when the model says the user lacks custody.
            if (_isEditMode)
            {
                _rightBtnToolbar.Visibility = ViewStates.Visible;
            }
            else
            {
                _rightBtnToolbar.Visibility = _registerVacationViewModel.IsOverDeadline || _registerVacationViewModel.ShouldRightButtonBeHiddenBecauseUserHasNoCustody ? ViewStates.Invisible : ViewStates.Visible;
            }

            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbar_back_cta);
            _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.left_btn_toolbar_txt);
        }

        void SetupViews()
        {
            _titleTv = FindViewById<TextView>(Resource.Id.body_fragment_general_title_txt);
            _timeslotRv = FindViewById<RecyclerView>(Resource.Id.rvTimeslots);
            _pbLoading = FindViewById<ViewGroup>(Resource.Id.loading_progress_bar);

            _layoutDeadline = FindViewById<LinearLayout>(Resource.Id.layoutDeadlineInfo);
            _tvDeadlineTitle = FindViewById<TextView>(Resource.Id.tvDeadlineTitle);
            _tvDeadlineValue = FindViewById<TextView>(Resource.Id.tvDeadlineValue);

            _summaryLabel = FindViewById<TextView>(Resource.Id.warningInfoTextView);
            _summaryLayout = FindViewById<LinearLayout>(Resource.Id.summaryWarningLayout);

            _nameLabel = FindViewById<TextView>(Resource.Id.oldVacation_childName);

            _fromDateTitleLabel = FindViewById<TextView>(Resource.Id.oldVacation_fromDateTitle);
            _fromDateContentLabel = FindViewById<TextView>(Resource.Id.oldVacation_fromDateValue);
            _toDateTitleLabel = FindViewById<TextView>(Resource.Id.oldVacation_toDateTitle);
            _toDateContentLabel = FindViewById<TextView>(Resource.Id.oldVacation_toDateValue);
            _descriptionLabel = FindViewById<TextView>(Resource.Id.description_text_view);
            _descriptionLabel.SetTextIsSelectable(true);
            
             _overviewValidationFieldErrorView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.register_vacation_general_errorContainer);

            _noteEditor = FindViewById<EditText>(Resource.Id.body_fragment_general_note);
            _noteTitleTv = FindViewById<TextView>(Resource.Id.body_fragment_general_note_lbl);

            _mLayoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            _timeslotRv.SetLayoutManager(_mLayoutManager);
        }

        void SetupAdapter()
        {
            // Built with the mode from NewIntent. OnCreate overwrites the adapter's flag after
            // loading.
            _adapter = new ForcedRegisterVacationAdapter(_registerVacationViewModel, _isEditMode);
            _adapter.SetOnCheckedChangedListener(OnCheckedChanged);

            _timeslotRv.SetAdapter(_adapter);
        }

        void SetTextsAndImages()
        {
            _toolbarTv.Text = ForcedRegisterVacationViewModel.PAGE_TITLE;
            _toolbarTv.ContentDescription = ForcedRegisterVacationViewModel.PAGE_TITLE.ToLower();
            // In read mode the left button has no text, and RegisterEvents gives it no click
            // handler.
            _leftBtnToolbarText.Text = _isEditMode ? ForcedRegisterVacationViewModel.TEXT_CANCEL_BUTTON : "";
            _rightBtnToolbarText.Text = _isEditMode ? ForcedRegisterVacationViewModel.TEXT_SAVE_BUTTON : ForcedRegisterVacationViewModel.TEXT_EDIT_BUTTON;
            _noteEditor.Hint = _isEditMode ? ForcedRegisterVacationViewModel.NOTE_TEXT : "";

            // Disables the editor first. Only the edit branch enables it again, and only when
            // ShouldDisabledCommentField is false.
            _noteEditor.SetDisabledForEditor(true);

            if (_isEditMode)
            {
                // Resource id 0 removes the edit icon, because edit mode shows only the save text.
                _rightBtnToolbarImage.SetImageResource(0);
                _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.n_r1red, Theme));
                _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.n_d1white, Theme));
                _toolbarTv.SetTextColor(Resources.GetColor(Resource.Color.n_d1white, Theme));
                _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.n_d1white, Theme));
                _noteEditor.SetDisabledForEditor(_registerVacationViewModel.ShouldDisabledCommentField);
            }
            else
            {
                _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.n_d1white, Theme));
                _rightBtnToolbarImage.SetImageResource(Resource.Drawable.personal_data_edit_icon_red);
                _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.n_r1red, Theme));
                _leftBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.n_r1red, Theme));
                _toolbarTv.SetTextColor(Resources.GetColor(Resource.Color.n_r1red, Theme));
                _noteEditor.SetDisabledForEditor(true);
            }
        }

        /// <summary>
        /// The loading view is hidden in the finally block, so it also disappears on an exception
        /// or an early return. The screen closes only when sending returns true; on false it stays
        /// open and editable.
        /// </summary>
        async void OnSaveClicked(object sender, EventArgs e)
        {
            _pbLoading.Visibility = ViewStates.Visible;
            bool result;
            try
            {
                BindViewModelFromControls();
                result = await _registerVacationViewModel.SendRequestVacation();
                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                    return;

                if (result)
                {
                    AndroidKeyboardUtils.HideKeyboard(this);
                    Finish();
                }
            }
            finally
            {
                _pbLoading.Visibility = ViewStates.Gone;
            }
        }

        void OnEditClicked(object sender, EventArgs e)
        {
            ChangeEditMode();
        }

        /// <summary>
        /// Does nothing while a switch is already running, or when the model does not allow the
        /// vacation to be specified. Texts and colors are updated before the handlers are rewired,
        /// and then the adapter is redrawn for the new mode.
        /// </summary>
        void ChangeEditMode()
        {
            if (_viewModeChangeSemaphore || !_registerVacationViewModel.CanSpecifyVacation)
            {
                return;
            }
            _viewModeChangeSemaphore = true;
            _isEditMode = !_isEditMode;

            SetTextsAndImages();
            RegisterEvents();

            _adapter._isEditMode = _isEditMode;
            _adapter.NotifyDataSetChanged();
            _viewModeChangeSemaphore = false;
        }

        void OnCancelPressed(object sender, EventArgs e)
        {
            CancelPressed();
        }

        /// <summary>
        /// Follows the same logic as OnBackButtonPressed, with two differences. Unchanged edit mode
        /// always returns to read mode, without checking whether the screen was opened from a
        /// notification. Leaving goes through the back dispatcher without removing the back
        /// callback first.
        /// </summary>
        async void CancelPressed()
        {
            BindViewModelFromControls();
            if (_isEditMode && _registerVacationViewModel.CheckModelIsDirty())
            {
                var hasResult = await _registerVacationViewModel.ShowLeaveScreenWarning();

                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                    return;

                if (hasResult)
                {
                    OnBackPressedDispatcher.OnBackPressed();
                }
            }
            else if (_isEditMode)
            {
                ChangeEditMode();
            }
            else
            {
                OnBackPressedDispatcher.OnBackPressed();
            }
        }

        /// <summary>
        /// Called by the adapter when a row's checked state changes. It recomputes whether the note
        /// editor is enabled from the current mode and the model's ShouldDisabledCommentField.
        /// </summary>
        public void OnCheckedChanged()
        {            
            _noteEditor.SetDisabledForEditor(!_isEditMode || _registerVacationViewModel.ShouldDisabledCommentField);
        }
    }
}
