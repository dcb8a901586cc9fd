/*
 * Edits the response deadline of a vacation request and saves it. The view model is handed over
 * through a static field that NewIntent sets and OnCreate reads, so NewIntent must be called right
 * before starting the activity. OnCreate binds views, then sets accessibility text, then fills the
 * views from the model, then subscribes validation. Changes to the switch and the picker are
 * written straight into the model. Save and back both wait on the model. A successful save
 * finishes the activity, and back proceeds only when ShouldExitEditing allows it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Activity;
using Android.Graphics;

using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.ComeGo.RequestRegisterVacation;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;
using TellaRa.ViewModels;
using System.Collections.Generic;
using Android.Webkit;
using TellaRa.Droid.Interface;

namespace TellaRa.Droid.Activities.Calendar.Vacation
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Exported = false)]
    public class EditVacationRequestActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Shared by all instances; each call to NewIntent overwrites it, so the last model set is
        /// the one the next activity picks up.
        /// </summary>
        private static EditVacationRequestViewModel _staticVacationEventViewModel;

        EditVacationRequestViewModel _editVacationViewModel;

        ViewGroup _progressBar;

        AndroidX.AppCompat.Widget.Toolbar _toolbar;
        TextView _tvTitleToolbar;
        ViewGroup _saveBtnContainer;
        TextView _saveBtnTv;
        RelativeLayout _relativeLayoutToolbar;

        Switch _deadlineSwitch;
        TextView _deadlineLabel;

        DateTimePickerLabelEditor _deadlineDateTimePicker;
        TextView _deadlineTitleTextView;
        ViewGroup _deadlineDatePickerContainerView;
        TextView _tvTimeSpan;
        TextView _tvTimeSpanValue;
        TextView _tvNotResponse;

        BackButtonPressedHandler _backHandler;

        public static Intent NewIntent(Context context, EditVacationRequestViewModel model)
        {
            var intent = new Intent(context, typeof(EditVacationRequestActivity));
            _staticVacationEventViewModel = model;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the app state is reported destroyed, setup stops here and every view field
            // stays null.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            _editVacationViewModel = _staticVacationEventViewModel;

            SetContentView(Resource.Layout.activity_edit_vacation_request);

            // The callback intercepts back presses so the model can decide whether unsaved edits
            // may be left.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            Bindview();

            SetStaticAccessibility();

            BindViewModelToView();

            SetupValidationSubcription();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        private void Bindview()
        {
            _progressBar = FindViewById<ViewGroup>(Resource.Id.activity_edit_vacation_request_progress_wheel_container);

            _tvTimeSpan = FindViewById<TextView>(Resource.Id.tvRegisterTimespanLabel);
            _tvTimeSpanValue = FindViewById<TextView>(Resource.Id.tvRegistrationTimeSpanValue);
            _deadlineSwitch = FindViewById<Switch>(Resource.Id.deadlineSwitch);
            _deadlineLabel = FindViewById<TextView>(Resource.Id.deadlineTextView);

            _deadlineDateTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.deadlineDateTimePicker);
            _deadlineTitleTextView = FindViewById<TextView>(Resource.Id.deadlineDateTimePickerTitleTextView);
            _deadlineDatePickerContainerView = FindViewById<ViewGroup>(Resource.Id.deadlineDateTimePickerContainer);
            _deadlineTitleTextView.Text = RequestRegisterVacationBaseViewModel.DeadlineTitleLabel;
            _deadlineLabel.Text = RequestRegisterVacationBaseViewModel.DeadlineLabelText;
            _tvTimeSpan.Text = EmployeeVacationRegistrationOverviewViewModel.TIME_SPAN_LABEL_TEXT;

            // Must run before the save click is wired below, because CreateToolbar assigns
            // _saveBtnContainer.
            CreateToolbar();

            _deadlineSwitch.CheckedChange += DeadlineSwitchChanged;
            _deadlineDateTimePicker.TextChanged += DeadlineDateTimeChanged;

            _saveBtnContainer.Click += OnSaveBtnClicked;
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            _toolbar.SetBackgroundResource(Resource.Color.white);

            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.dynamicTitleTextView);

            _saveBtnContainer = _toolbar.FindViewById<ViewGroup>(Resource.Id.toolbarSaveButtonContainer);

            _saveBtnTv = _toolbar.FindViewById<TextView>(Resource.Id.toolbarSaveButtonTextView);

            _relativeLayoutToolbar = (RelativeLayout)_toolbar.FindViewById(Resource.Id.toolbar_rlyt);
            _saveBtnContainer.Visibility = ViewStates.Visible;
            _saveBtnTv.Text = EditVacationRequestViewModel.SaveButtonText;
        }

        /// <summary>
        /// The progress overlay is hidden afterwards whether or not the update succeeded; only
        /// success closes the screen.
        /// </summary>
        private async void OnSaveBtnClicked(object sender, EventArgs e)
        {
            _progressBar.Visibility = ViewStates.Visible;

            var successState = await _editVacationViewModel.UpdateVacationRegistration();
            if (successState)
                Finish();

            _progressBar.Visibility = ViewStates.Gone;
        }

        public async void OnBackButtonPressed()
        {
            var shouldExitEditing = await _editVacationViewModel.ShouldExitEditing();

            if (shouldExitEditing)
            {
                // The callback is removed before re-dispatching. Otherwise the dispatcher would
                // call this handler again instead of running the default back behaviour.
                _backHandler?.Remove();
                OnBackPressedDispatcher.OnBackPressed();
            }
        }

        void SetStaticAccessibility()
        {
            // Depends on the label texts set in Bindview, which runs first.
            _deadlineSwitch.ContentDescription = _deadlineLabel.Text.ToLower();
            _deadlineDateTimePicker.ContentDescription = _deadlineTitleTextView.Text.ToLower();
        }

        private void BindViewModelToView()
        {
            _tvTitleToolbar.Text = _editVacationViewModel.VacationEventTitle;

            _tvTitleToolbar.ContentDescription = _editVacationViewModel.VacationEventTitle;
            _tvTimeSpanValue.Text = _editVacationViewModel.TimeSpanForEvent;

            // The allowed date range is set before the current value is assigned to the picker.
            _deadlineDateTimePicker.MinimumDate = _editVacationViewModel.MinimumResponseDeadlineDate;
            _deadlineDateTimePicker.MaximumDate = _editVacationViewModel.MaximumResponseDeadlineDate;
            _deadlineDateTimePicker.PickerType = DateTimePickerType.Date;
            _deadlineDateTimePicker.DateTime = _editVacationViewModel.ResponseDeadlineForView;
            // The container visibility and the switch are both set from one flag. The switch
            // handler is already subscribed, and CompoundButton raises CheckedChange only when the
            // state changes, so it runs only if Checked actually changes. It then writes the same
            // value back to the model.
            _deadlineDatePickerContainerView.Visibility =
                _editVacationViewModel.IsResponseDeadlineEnabled ? ViewStates.Visible : ViewStates.Gone;
            _deadlineSwitch.Checked = _editVacationViewModel.IsResponseDeadlineEnabled;

            _deadlineDateTimePicker.UpdateText();
        }

        private void SetupValidationSubcription()
        {
            // Ties the picker to the model's DeadlineTimeIsOk validation rule; errors show in the
            // layout passed to SetupValidation.
            _editVacationViewModel.ControlValidationManager
                .SubscribeValidation(_deadlineDateTimePicker, "DeadlineTimeIsOk");

            _deadlineDateTimePicker.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.deadlineDateTimePickerErrorTextLayout));
        }

        private void DeadlineDateTimeChanged(object sender, EventArgs e)
        {
            // Only the date part is kept; for example a picked 14:30 on a given day is stored as
            // midnight of that day. An empty picker stores null.
            _editVacationViewModel.ResponseDeadline = _deadlineDateTimePicker.DateTime?.Date;
        }

        /// <summary>
        /// Turning the switch off only hides the picker; ResponseDeadline keeps its last value in
        /// the model.
        /// </summary>
        private void DeadlineSwitchChanged(object sender, Switch.CheckedChangeEventArgs e)
        {
            _editVacationViewModel.IsResponseDeadlineEnabled = _deadlineSwitch.Checked;
            _deadlineDatePickerContainerView.Visibility =
                _editVacationViewModel.IsResponseDeadlineEnabled ? ViewStates.Visible : ViewStates.Gone;

        }
    }
}
