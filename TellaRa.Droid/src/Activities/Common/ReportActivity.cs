/*
 * Screen for writing and sending a report on content. Callers build the intent with NewIntent,
 * which puts the parameters in a static field; OnCreate reads and clears them in ParseExtra, so
 * each launch needs its own NewIntent call beforehand. The reason text is validated through the
 * view model's validation manager, the send button submits through a click helper, and after a
 * successful report the activity finishes and runs the caller's success callback. A back press
 * finishes only when the view model's warning allows it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using I18NPortable;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.ReportContent;
using System;
using AndroidX.Activity;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Common
{
    /// <summary>
    /// Rotation, keyboard and screen-size changes are handled in place instead of recreating the
    /// activity; the window resizes for the soft keyboard, which starts hidden, and other apps
    /// cannot start it.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden, Theme = "@style/AulaFormLightBackgroundAppCompatTheme", Exported = false)]
    public class ReportActivity : AulaBaseAppCompatActivity
    {
        #region UI references

        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private TextView _reportText;
        private AndroidAulaEditor _reportReasonEdit;
        private TextView _reportTextHelp;
        private ImageView _sendBtn;

        #endregion

        #region fields

        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        /// <summary>
        /// Passes the parameters from NewIntent to ParseExtra, since the intent itself carries
        /// none.
        /// </summary>
        private static ReportActivityParameters _activityParameters;

        #endregion

        #region Properties

        public ReportContentPageViewModel ReportViewModel;
        /// <summary>
        /// Runs after a successful report, following Finish, with the same view model.
        /// </summary>
        public Action<ReportContentPageViewModel> OnReportSuccessAction;
        
        private BackButtonPressedHandler _backHandler;

        #endregion


        #region life cycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When State reports the app destroyed, no layout, back handler or views are set up.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.report_form);
            
            // Routes back presses to OnBackButtonPressed; removed again in OnDestroy.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);
            
            // ParseExtra must run first because CreateView's validation setup uses
            // ReportViewModel, and SetupAccessibility needs the send button that CreateView finds.
            ParseExtra();
            CreateToolbar();
            CreateView();
            SetupAccessibility();
        }

        private void SetupAccessibility()
        {
            _sendBtn.ContentDescription = "MESSAGE_SEND_BUTTON".Translate();
        }

        protected override void OnDestroy()
        {
            // Null-conditional because OnCreate can return before the handler is created.
            _backHandler?.Remove();
            base.OnDestroy();
        }

        #endregion


        #region NewIntent

        public static Intent NewIntent(Context context, ReportActivityParameters activityParameters)
        {
            var intent = new Intent(context, typeof(ReportActivity));
            // A second NewIntent before the activity starts overwrites the earlier parameters.
            _activityParameters = activityParameters;
            return intent;
        }

        #endregion

        #region Helpers

        private void ParseExtra()
        {
            ReportViewModel = _activityParameters.ViewModel;
            OnReportSuccessAction = _activityParameters.OnReportSuccessAction;
            // Cleared so the static field no longer holds the view model and callback once this
            // activity has them.
            _activityParameters = null;
        }
        
        /// <summary>
        /// Finishes only when ShowWarningWhenGoBack returns true; otherwise the screen stays open.
        /// </summary>
        public async void OnBackButtonPressed()
        {
            var continueIfThereIsNoData = await ReportViewModel.ShowWarningWhenGoBack();
            if (continueIfThereIsNoData)
            {
                Finish();
            }
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.report_toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.header_purple);
            SetSupportActionBar(_toolbar);
            // The built-in title is hidden because the title is shown in the toolbar's own text
            // view.
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = (TextView) _toolbar.FindViewById(Resource.Id.toolbarTitle);
            _tvTitleToolbar.Text = ReportContentPageViewModel.ReportPostDetailTitle;
        }

        private void CreateView()
        {
            _reportText = FindViewById<TextView>(Resource.Id.reportText);
            _reportReasonEdit = FindViewById<AndroidAulaEditor>(Resource.Id.reportedReason);
            _reportTextHelp = FindViewById<TextView>(Resource.Id.reportTextHelp);
            _reportTextHelp.Text = ReportContentPageViewModel.ReportPostDetailHelpText;
            _reportText.Text = ReportContentPageViewModel.ReportPostDetailSubTitle;
            _sendBtn = FindViewById<ImageView>(Resource.Id.sendBtn);
            _sendBtn.Click += SendReport;
            SetupValidationSubscription();
        }

        private void SetupValidationSubscription()
        {
            // Binds the editor to the view model's Text property for validation, then points the
            // editor at the container that shows its errors.
            ReportViewModel
                .ControlValidationManager
                .SubscribeValidation(_reportReasonEdit, nameof(ReportContentPageViewModel.Text));
            
            _reportReasonEdit.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.reportReasonContainer));
        }

        #endregion

        #region Actions

        private void SendReport(object sender, EventArgs e)
        {
            // The editor text is copied into the view model before Report so the request sends the
            // latest input. On success the activity finishes only if
            // ServiceOperationUtils.CheckIfShouldContinue allows it, and the callback then runs.
            _stressClickHelper.Run(async () =>
            {
                ReportViewModel.Text = _reportReasonEdit.EditText.Text;
                var reportSucceed = await ReportViewModel.Report();
                if (reportSucceed)
                {
                    if (ServiceOperationUtils.CheckIfShouldContinue(this))
                    {
                        Finish();
                        OnReportSuccessAction?.Invoke(ReportViewModel);
                    }
                }
            });
        }

        #endregion
    }
}
