/*
 * Shows the details of one vacation and lets the user delete it. NewIntent stores the view model
 * in a static field, and OnCreate takes it from there and clears it, because the returned intent
 * carries no data. OnCreate then finds the toolbar and content views, wires the delete row and
 * copies the view model's texts into the views. A delete click asks for confirmation in a dialog,
 * shows the loading overlay while the deletion is awaited, and closes the screen only when the
 * view model reports success.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Calendar.Vacation;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize
        | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden,
        Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, WindowSoftInputMode = SoftInput.StateHidden)]
    public class VacationDetailsActivity : AulaBaseAppCompatActivity
    {
        public const int EVENT_CREATE_CODE = 10000;

        /// <summary>
        /// Holds one view model at a time between NewIntent and OnCreate. A second NewIntent before
        /// the first activity is created replaces the first value.
        /// </summary>
        private static VacationDetailsViewModel VacationDetailsVmStatic;
        private VacationDetailsViewModel _vacationDetailsVm;
        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private TextView _vacationTitleLabel;
        private TextView _vacationDateLabel;
        private TextView _vacationConcerningProfileLabel;
        private ViewGroup _pbLoading;
        private RelativeLayout _deleteLayout;
        private TextView _vacationDescriptionTitle;
        private AulaTextWebView _vacationDescriptionContent;
        private Button _btEditToolbar;

        /// <summary>
        /// Must be called right before starting the activity, because the view model travels only
        /// through the static field, not through the intent.
        /// </summary>
        public static Intent NewIntent(Context context, VacationDetailsViewModel vacationDetailsVm)
        {
            var intent = new Intent(context, typeof(VacationDetailsActivity));
            VacationDetailsVmStatic = vacationDetailsVm;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops before any field or layout is touched when the base class reports the app
            // state as destroyed.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            // The static value is read first and then cleared. If it is already null, for example
            // when the activity is created a second time, OnCreate returns before any layout is
            // set.
            _vacationDetailsVm = VacationDetailsVmStatic;

            if (_vacationDetailsVm == null) return;

            VacationDetailsVmStatic = null;
            SetContentView(Resource.Layout.VacationDetailsActivityLayout);

            // This order is required because RegisterListener and BindViewModelToControl use the
            // views that CreateToolbar and CreateView assign.
            CreateToolbar();
            CreateView();
            RegisterListener();
            BindViewModelToControl();
        }

        private void BindViewModelToControl()
        {
            // The delete row is removed from the layout (Gone) when the view model does not allow
            // deletion, so no delete click can reach OnVacationDeleteClicked.
            _deleteLayout.Visibility = _vacationDetailsVm.AllowToDelete ? ViewStates.Visible : ViewStates.Gone;
            _vacationConcerningProfileLabel.Text = _vacationDetailsVm.ConserningString;
            _vacationDateLabel.Text = _vacationDetailsVm.DateTimeString;
            _vacationDescriptionContent.SetContent(_vacationDetailsVm.Description);
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.ToolBarItem);
            _toolbar.SetBackgroundResource(Resource.Color.theme_aula_details_nav_color);
            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.ToolBarTitle);
            _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.btn_EditToolbar);
            // The toolbar's edit button is always hidden on this screen.
            _btEditToolbar.Visibility = ViewStates.Gone;
            _tvTitleToolbar.Text = VacationDetailsViewModel.NAVBAR_TITLE;
        }

        private void CreateView()
        {
            _vacationTitleLabel = FindViewById<TextView>(Resource.Id.vacationTitle);
            _vacationDateLabel = FindViewById<TextView>(Resource.Id.vacationTime);
            _vacationConcerningProfileLabel = FindViewById<TextView>(Resource.Id.vacationConcerning);
            _pbLoading = FindViewById<ViewGroup>(Resource.Id.pbLoading);
            _deleteLayout = FindViewById<RelativeLayout>(Resource.Id.rlDelete);
            _vacationDescriptionTitle = FindViewById<TextView>(Resource.Id.vacationDescriptionTitle);
            _vacationDescriptionContent = FindViewById<AulaTextWebView>(Resource.Id.vacationDescriptionContent);
            _vacationDescriptionContent.SetWebBackgroundColor(Resources.GetColor(Resource.Color.theme_grey));
            _vacationTitleLabel.Text = VacationDetailsViewModel.VACATION_TITLE;
            _vacationDescriptionTitle.Text = VacationDetailsViewModel.MESSAGE_LABEL;
        }

        private void RegisterListener()
        {
            _deleteLayout.Click += OnVacationDeleteClicked;
        }

        private void OnVacationDeleteClicked(object sender, EventArgs e)
        {
            // Each click builds a new dialog and subscribes a new confirm handler, so deletion
            // starts only from the dialog's confirm button.
            var consentWarningDialog = new CustomDialog(this, _vacationDetailsVm.DeleteConfirmBoxText);
            consentWarningDialog.Show();
            consentWarningDialog.ConfirmBtn.Click += async (s, evt) =>
            {
                _pbLoading.Visibility = ViewStates.Visible;
                var isSuccessful = await _vacationDetailsVm.DeleteVacation();

                // The activity may have been closed while the deletion was awaited, so the handler
                // stops here before it touches any view.
                if (!this.CheckIfShouldContinue()) return;

                _pbLoading.Visibility = ViewStates.Gone;

                // On failure the screen stays open with the loading overlay hidden again.
                if (isSuccessful) Finish();
            };
        }
    }
}
