/*
 * Consent screen for calendar synchronisation. It shows fixed texts, a checkbox bound to
 * PolicyAccepted and a save button that is enabled while CheckModelIsDirty reports a change.
 * NewIntent builds the view model into a static field, which OnCreate takes over and clears.
 * Saving calls the view model: on success it finishes when consent is not accepted and opens the
 * overview when it is. Back opens the overview only in edit mode.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Calendar.CalendarSynchronisation;
using TellaRa.Droid.Utils;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronization
{
    [Activity(Exported = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme")]
    public class CalendarSynchronisationActivity : Common.BaseActivities.AulaBaseAppCompatActivity
    {
        #region Class Variables
        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private Views.AulaCheckbox.AulaCheckbox _checkbox;
        private Views.AulaValidationField.AulaValidationErrorTextLayout _checkboxError;
        private Button _saveButton;
        private TextView _consentTitle;
        private TextView _consentDesciption;
        private TextView _contentTitle;
        private TextView _contentDescription;
        /// <summary>
        /// Set by NewIntent and cleared in OnCreate. Unlike the overview, OnCreate has no fallback,
        /// so this activity must be started through NewIntent.
        /// </summary>
        private static CalendarSynchronisationConsentViewModel CalendarSynchronisationConsentViewModelStatic;
        private CalendarSynchronisationConsentViewModel _calendarSynchronisationConsentViewModel;
        private Utils.BackButtonPressedHandler.BackButtonPressedHandler _backHandler;
        #endregion

        #region Navigation
        public static Intent NewIntent(Context context,
                                        CalendarSynchronisationModel consentModelParam,
                                        bool isEdit = false)
        {
            Intent intent = new Intent(context, typeof(CalendarSynchronisationActivity));
            // isEdit defaults to false. The overview's edit button passes true, which makes the
            // back button return to a new overview.
            CalendarSynchronisationConsentViewModelStatic = new CalendarSynchronisationConsentViewModel(consentModelParam, isEdit);
            return intent;
        }
        #endregion

        #region Lifecycle
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == TellaRa.Droid.Utils.DeviceUtils.AppState.IsDestroyed) return;
            _calendarSynchronisationConsentViewModel = CalendarSynchronisationConsentViewModelStatic;
            CalendarSynchronisationConsentViewModelStatic = null;
            SetContentView(Resource.Layout.activity_calendar_synchronization);
            // The handler is registered with the dispatcher here and removed in OnDestroy, so back
            // presses go to OnBackButtonPressed while the activity lives.
            _backHandler = new Utils.BackButtonPressedHandler.BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);
            SetupView();
            SetupValidation();
        }

        protected override void OnDestroy()
        {
            // Null-conditional because OnCreate can return early, before the handler is created.
            _backHandler?.Remove();
            base.OnDestroy();
        }
        #endregion

        #region Validations
        private void SetupValidation()
        {
            // Connects the checkbox to the view model's validation under the CanSaveChanges name,
            // then links the checkbox to its error text layout.
            _calendarSynchronisationConsentViewModel.ControlValidationManager.SubscribeValidation(_checkbox, nameof(_calendarSynchronisationConsentViewModel.CanSaveChanges));
            _checkbox.SetupValidation(_checkboxError);
        }
        #endregion

        #region Setup
        private void FindToolbarViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.colorAppBarBackground);
            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar);

        }

        private void SetToolbarViews()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar.Text = CalendarSynchronisationConsentViewModel.CalendarSynchronisationTitle;
            _tvTitleToolbar.ContentDescription = CalendarSynchronisationConsentViewModel.CalendarSynchronisationTitle;
        }

        private void FindUIViews()
        {
            _consentTitle = FindViewById<TextView>(Resource.Id.calendar_sync_consent_headline);
            _consentDesciption = FindViewById<TextView>(Resource.Id.calendar_sync_consent_description);
            _contentTitle = FindViewById<TextView>(Resource.Id.calendar_sync_existing_consent_title);
            _contentDescription = FindViewById<TextView>(Resource.Id.calendar_sync_existing_consent_body);
            _checkbox = FindViewById<Views.AulaCheckbox.AulaCheckbox>(Resource.Id.consent_checkbox);
            _checkboxError = FindViewById<Views.AulaValidationField.AulaValidationErrorTextLayout>(Resource.Id.consent_checkbox_error);
            _saveButton = FindViewById<Button>(Resource.Id.btn_activity_calendar_synchronization_save);
        }

        private void SetupData()
        {
            _consentTitle.Text = CalendarSynchronisationConsentViewModel.WhatIsCalendarSyncTitle;
            _consentDesciption.Text = CalendarSynchronisationConsentViewModel.WhatIsCalendarSyncDescription;
            _contentTitle.Text = CalendarSynchronisationConsentViewModel.ConsentTitle;
            _contentDescription.Text = CalendarSynchronisationConsentViewModel.ConsentDescription;
            _checkbox.Text = CalendarSynchronisationConsentViewModel.ConsentCheckboxText;
            _checkboxError.Text = CalendarSynchronisationConsentViewModel.ConsentCheckboxErrorText;
            _saveButton.Text = CalendarSynchronisationConsentViewModel.SaveButtonText;
            // The stored consent is written to the checkbox before OnSelectedChanged is
            // subscribed, so setting it cannot reach OnCheckboxClicked. MarkModelState then
            // records this state as the baseline for CheckModelIsDirty.
            _checkbox.IsSelected = _calendarSynchronisationConsentViewModel.PolicyAccepted;
            _checkbox.OnSelectedChanged += OnCheckboxClicked;
            _saveButton.Click += SaveConsent;
            _calendarSynchronisationConsentViewModel.MarkModelState();
        }

        private void UpdateSaveButtonStateAndStyles()
        {
            _saveButton.Enabled = _calendarSynchronisationConsentViewModel.CheckModelIsDirty();
            _saveButton.UpdateButtonAlphaFromState(0.5f);
        }

        private void SetupView()
        {
            FindToolbarViews();
            SetToolbarViews();
            FindUIViews();
            // Runs before SetupData, so this first check takes place before MarkModelState has
            // recorded the baseline.
            UpdateSaveButtonStateAndStyles();
            SetupData();
        }
        #endregion

        #region Events
        /// <summary>
        /// async void event handler. If the save reports failure, nothing happens and the screen
        /// stays open. Success with PolicyAccepted false finishes the screen; success with it true
        /// opens the overview.
        /// </summary>
        private async void SaveConsent(object sender, EventArgs args)
        {
            bool success = await _calendarSynchronisationConsentViewModel.SetCalendarSynchronisationConsent();
            if (success && _calendarSynchronisationConsentViewModel.PolicyAccepted == false)
            {
                Finish();
            } else if (success)
            {
                OpenOverview();
            }
        }

        private void OnBackButtonPressed()
        {
            // Edit mode was reached from the overview, which finished itself, so a new overview is
            // opened before this screen closes.
            if (_calendarSynchronisationConsentViewModel.IsEdit)
            {
                StartActivity(CalendarSynchronisationOverviewActivity.NewIntent(this));
            }

            Finish();
        }

        /// <summary>
        /// The overview is started and this screen finished, so the consent screen does not stay
        /// underneath it.
        /// </summary>
        private void OpenOverview()
        {
            StartActivity(CalendarSynchronisationOverviewActivity.NewIntent(this));
            Finish();
        }

        /// <summary>
        /// Each toggle writes the new value to the view model and re-checks the save button.
        /// Toggling back to the value recorded by MarkModelState is judged by CheckModelIsDirty
        /// against that baseline.
        /// </summary>
        private void OnCheckboxClicked(bool state)
        {
            _calendarSynchronisationConsentViewModel.PolicyAccepted = state;
            UpdateSaveButtonStateAndStyles();
        }
        #endregion
    }
}
