/*
 * Runs the Android login screen: it shows the guardian and child login buttons and passes the
 * login logic to a LoginPageViewModel, which gets this activity as its IAuthUIController. OnCreate
 * inflates the layout, builds the view model and wires the buttons, then loads the
 * important-information box. Each OnResume subscribes OnAuthCompleted and OnAuthError to the
 * shared AuthenticationManager. The first resume runs the view model's InitLogin behind a spinner;
 * later resumes just show the buttons. The public dialog and navigation methods move the user on
 * to step-up, onboarding, OTP selection or PIN login, and the handlers are removed again in
 * OnDestroy.
 */
using AndroidX.AppCompat.App;
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Onboarding;
using TellaRa.Droid.CustomViews.AulaPortalWebViewFragment;
using TellaRa.Droid.FireBase;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Locales;
using TellaRa.Models.Common;
using TellaRa.OAuth;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Login;
using TellaRa.ViewModels.Onboarding;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.Login
{
    /// <summary>
    /// The listed configuration changes, such as rotation and keyboard changes, do not recreate the
    /// activity; OnConfigurationChanged is called instead. Exported = false stops other apps from
    /// starting this screen.
    /// </summary>
    [Activity(
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout,
        Label = "Login skærm",
        Theme = "@style/AulaDarkColorMainAppCompatTheme",
        Exported = false
    )]
    public class LoginActivity : AppCompatActivity, IAuthUIController
    {
        /// <summary>
        /// Passed to FinishActivity when authentication completes or fails, which closes any
        /// activity this one started for a result with this code.
        /// </summary>
        private static int INTENT_REQUEST_CODE = 123;

        /// <summary>
        /// Two separate helpers: this one wraps login button taps and important-information link
        /// taps.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        /// <summary>
        /// This one wraps the authentication callbacks, so they are guarded apart from the button
        /// taps.
        /// </summary>
        private HandlingStressClickHelper _stressAuthHandler = new HandlingStressClickHelper();

        /// <summary>
        /// Resolved from the service locator on every access, not cached in a field.
        /// </summary>
        private static ICrossPlatformDialogService DialogService => ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
        private static ICrossPlatformNotificationPermissionService NotificationPermissionService => ServiceLocator.Current.GetInstance<ICrossPlatformNotificationPermissionService>();

        private ImageView _logo;
        private RelativeLayout _button1;
        private RelativeLayout _button2;
        private Button _resetBtn;
        private TextView _text1;
        private TextView _text2;
        private TextView _version;
        private ProgressBar _progressBar;
        private LinearLayout _llImportantInformation;
        private TextView _tvImportantInformation;

        /// <summary>
        /// Created in OnCreate with this activity as its UI controller. The public methods below
        /// are the view model's way back into the screen.
        /// </summary>
        private LoginPageViewModel _viewModel;

        /// <summary>
        /// True from OnCreate until the first OnResume has started InitLoginPage. After that,
        /// resumes only make the login buttons visible again.
        /// </summary>
        private bool _needsInit;

        /// <summary>
        /// The order matters. SetContentView must come before InitButtons, because FindViewById
        /// needs the layout. _viewModel must exist before InitButtons, which reads
        /// AllowToShowResetBtn. InitButtons must run before the orientation check, which uses _logo
        /// and _button1. Because this is async void, the awaited important-information fetch
        /// finishes after Android has already returned from OnCreate.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            RemoteNotificationsUtils.IsPlayServicesAvailable(this);
            base.OnCreate(savedInstanceState);
            Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);
            LoginMessagingCenter.NotifyLoginScreenEncountered(this);
            TellaRa.Droid.Utils.ProfileUtils.SubscribeToForceUpdate(this);

            SetContentView(Resource.Layout.Login);

            // Lets the fingerprint plugin find the foreground activity through MAUI's
            // Platform.CurrentActivity.
            Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);

            _needsInit = true;

            _viewModel = new LoginPageViewModel(this);

            InitButtons();
            OnOrientationIsLandscape(Resources.Configuration.Orientation);
            SetVersion();

            RequestNotificationPermission();
            await _viewModel.GetLoginImportantInformation();
            SetDataAndStylingForImportantInformationViews();
        }

        /// <summary>
        /// The result callback only logs errors. Whether permission was granted or denied does not
        /// change anything on this screen.
        /// </summary>
        void RequestNotificationPermission()
        {
            NotificationPermissionService.RequestRemoteNotificationsAccess(
                (bool success, PlatformError error) =>
            {
                if(error != null)
                {
                    LogUtils.LogMessageForReport("Error requesting remote notification permission", LogLevel.Error, error.Message, error);
                }
            }
            );
        }

        /// <summary>
        /// Only a switch to landscape reapplies the margins. Going back to portrait leaves the
        /// layout parameters as landscape set them.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                OnOrientationIsLandscape(Resources.Configuration.Orientation);
            }
        }

        /// <summary>
        /// Worked trace: both margins are first set to 35 dp, then the logo is overwritten with 20
        /// dp and the first button with 0. So the net landscape result is logo top margin 20 dp and
        /// button top margin 0.
        /// </summary>
        private void OnOrientationIsLandscape(Android.Content.Res.Orientation configurationOrientation)
        {
            if (configurationOrientation != Android.Content.Res.Orientation.Landscape) return;

            var logoLayout = (LinearLayout.LayoutParams)_logo.LayoutParameters;
            var buttonLayout = (LinearLayout.LayoutParams)_button1.LayoutParameters;

            int topMargLogoAndButton1 = (int)Utils.Utils.GetPxFromDp(this, 35);
            logoLayout.TopMargin = topMargLogoAndButton1;
            buttonLayout.TopMargin = topMargLogoAndButton1;

            int topMargButton2 = (int)Utils.Utils.GetPxFromDp(this, 20);
            logoLayout.TopMargin = topMargButton2;
            buttonLayout.TopMargin = 0;
        }

        /// <summary>
        /// The spinner disables both buttons while the view model's InitLogin runs, so no login can
        /// start before it finishes.
        /// </summary>
        private async void InitLoginPage()
        {
            ShowSpinner();
            await _viewModel.InitLogin();
            HideSpinner();
        }

        /// <summary>
        /// The step-up and onboarding flags are cleared here because returning to this screen means
        /// neither flow is still running. Handlers are removed before they are added, so repeated
        /// resumes leave exactly one subscription of each. Removing a handler that is not attached
        /// does nothing.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _viewModel.OnboardingStarting = false;
            _viewModel.StepupInProgress = false;
            _viewModel.ViewWillAppear();

            AuthenticationManager authManager = HttpClientManager.Instance.AuthenticationManager;

            authManager.OnCompleted -= OnAuthCompleted;
            authManager.OnError -= OnAuthError;
            authManager.OnCompleted += OnAuthCompleted;
            authManager.OnError += OnAuthError;

            if (_needsInit)
            {
                InitLoginPage();
                _needsInit = false;
            }
            else
            {
                LoadLoginOptions();
            }
        }

        /// <summary>
        /// The activity started with INTENT_REQUEST_CODE is closed first, then the result is passed
        /// to the view model, all inside the auth stress handler.
        /// </summary>
        void OnAuthCompleted(Object sender, LoginData args)
        {
            _stressAuthHandler.Run(() =>
            {
                FinishActivity(INTENT_REQUEST_CODE);
                _viewModel.OnAuthCompleted(sender, args);
            });
        }

        /// <summary>
        /// Mirrors OnAuthCompleted for the failure path and uses the same helper.
        /// </summary>
        public void OnAuthError(Object sender, LoginData args)
        {
            _stressAuthHandler.Run(() =>
            {
                FinishActivity(INTENT_REQUEST_CODE);
                _viewModel.OnAuthError(sender, args);
            });
        }

        /// <summary>
        /// With no important-information text the method returns early, leaving the container as
        /// the layout defines it. Otherwise the box is shown with a white rounded background. Its
        /// HTML text reports link taps to OnLinkClicked, and LinkMovementMethod is needed for those
        /// links to react to taps at all.
        /// </summary>
        private void SetDataAndStylingForImportantInformationViews()
        {
            _llImportantInformation = FindViewById<LinearLayout>(Resource.Id.llImportantInformation);
            if (_viewModel.ImportantInformationText == null) return;
            Utils.Utils.SetVisibility(_llImportantInformation, true);
            _llImportantInformation.StyleBackground(new Utils.ViewExtension.ViewStyleConfig
            {
                BackgroundColorId = Resource.Color.aulaWhite,
                CornerRadius = 8f
            });

            _tvImportantInformation = FindViewById<TextView>(Resource.Id.tvImportantInformation);
            _tvImportantInformation.TextFormatted = AndroidHtmlUtils.FormatHtmlText(_viewModel.ImportantInformationText, OnLinkClicked);
            _tvImportantInformation.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            var iconDrawable = GetDrawable(Resource.Drawable.tabler_icon_info_circle);
            var image = new Tuple<TextView, Android.Graphics.Drawables.Drawable>(_tvImportantInformation, iconDrawable);
            TextViewExtension.SetStyleOnInfoTextView(image, this, 28, 28, 12);
        }

        /// <summary>
        /// Opens the tapped link in the in-app web view activity. An empty URL, or an activity that
        /// is already finishing, is ignored.
        /// </summary>
        private void OnLinkClicked(string url)
        {
            _stressClickHelper.Run(() =>
            {
                if (string.IsNullOrEmpty(url) || this == null || IsFinishing) return;
                StartActivity(AulaPortalWebViewActivity.NewIntent(this, url));
            });
        }

        /// <summary>
        /// Both login buttons start hidden and only appear through LoadLoginOptions, once init is
        /// done or on a later resume. Each content description adds the generic button word for
        /// screen readers.
        /// </summary>
        void InitButtons()
        {
            _progressBar = FindViewById<ProgressBar>(Resource.Id.loginButtonsProgressBar);

            _logo = FindViewById<ImageView>(Resource.Id.loginIcon);
            _button1 = FindViewById<RelativeLayout>(Resource.Id.loginGuardianBtn);
            _text1 = FindViewById<TextView>(Resource.Id.loginGuardianBtnText);
            _button2 = FindViewById<RelativeLayout>(Resource.Id.loginChildBtn);
            _text2 = FindViewById<TextView>(Resource.Id.loginChildBtnText);
            _version = FindViewById<TextView>(Resource.Id.loginVersion);

            _text1.Text = LoginPageViewModel.GUARDIAN_BUTTON;
            _button1.ContentDescription = LoginPageViewModel.GUARDIAN_BUTTON_ACCESS + AccessibilityGenericTexts.BUTTON;
            _button1.Click += LoginAsGuardian;

            _text2.Text = LoginPageViewModel.CHILD_BUTTON;
            _button2.ContentDescription = LoginPageViewModel.CHILD_BUTTON_ACCESS + AccessibilityGenericTexts.BUTTON;
            _button2.Click += LoginAsChild;



            _button1.Visibility = ViewStates.Gone;
            _button2.Visibility = ViewStates.Gone;

            _resetBtn = FindViewById<Button>(Resource.Id.resetDeviceBtn);
            if(_viewModel.AllowToShowResetBtn)
            {
                _resetBtn.Text = "RESET_DEVICE_BTN_TEXT".Translate();
                _resetBtn.Visibility = ViewStates.Visible;
                _resetBtn.Click += HardResetDevice;
            }
            else
            {
                _resetBtn.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Asks for authentication level 3, as the guardian login does.
        /// </summary>
        void LoginAsEmployee(Object sender, EventArgs args)
        {
            Login(PortalRole.Employee, 3);
        }

        void LoginAsGuardian(Object sender, EventArgs args)
        {
            Login(PortalRole.Guardian, 3);
        }

        void LogAuthenticatorClientLevel(string clientId)
        {
            LogUtils.LogMessageForReport("Logging in with authenticator, see clientId in the additionalInfo field", LogLevel.Verbose, clientId, null);
        }

        /// <summary>
        /// Child login asks for level 2, not the level 3 used for guardians.
        /// </summary>
        void LoginAsChild(Object sender, EventArgs args)
        {
            Login(PortalRole.Child, 2);
        }

        /// <summary>
        /// The role and level are passed through to the view model's ClickedLoginButton. Nothing
        /// happens unless UserCanLogin returns true. In the LOCAL environment with "dev" in its
        /// name, the dev logout URL is opened in a browser first, and the login still goes ahead
        /// afterwards.
        /// </summary>
        void Login(PortalRole role, int level)
        {
            LogUtils.LogMessageForReport("LoginBtnPressed ${nameof(role)}", LogLevel.Verbose, null, null);

            _stressClickHelper.Run(async () =>
            {
                if (await _viewModel.UserCanLogin())
                {
                    if (Conf.Environment == AulaEnv.LOCAL && Conf.EnvConfig.EnvironmentName.Contains("dev"))
                    {
                        var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(Urls.LOGOUT_DEV_URL.Url));
                        StartActivity(intent);
                    }

                    await _viewModel.ClickedLoginButton(role, level);
                }
            });
        }

        /// <summary>
        /// Repeats the login at level 3 with the role the view model last recorded.
        /// StepupInProgress stays true only while that call is awaited; OnResume also clears it.
        /// </summary>
        async void StepUp()
        {
            _viewModel.StepupInProgress = true;

            LogAuthenticatorClientLevel(AuthenticationState.ClientIdLevel3);
            var role = (PortalRole)_viewModel.LastSetPortalRole;
            LogUtils.LogMessageForReport($"StepUp: PortalRole {role.ToString()}", LogLevel.Verbose, null, null);
            await _viewModel.ClickedLoginButton(role, 3);

            _viewModel.StepupInProgress = false;
        }

        /// <summary>
        /// Example: in production, with version name 2.1, code 45 and API 19, the text is "V2.1
        /// (45-19)". Other environments add an "API" prefix and the backend host. If the package
        /// info is null, the version parts come out empty.
        /// </summary>
        public void SetVersion()
        {
            var pi = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.MetaData);
            var apiVersion = Configuration.Conf.API_VERSION.ToString();

            if (Configuration.Conf.Environment == AulaEnv.PRODUCTION)
            {
                this._version.Text = $"V{pi?.VersionName} ({pi?.VersionCode}-{apiVersion})";
            }
            else
            {
                this._version.Text = $"API {apiVersion} - R{pi?.VersionName} ({pi?.VersionCode}) - " + Configuration.Conf.EnvConfig.BackendHost;
            }
        }

        /// <summary>
        /// Runs on the main thread and is skipped if the activity is finishing. Once the dialog is
        /// dismissed, InitForRepeatedLogin brings the screen back to a fresh login state.
        /// </summary>
        public void DisplayErrorMessage(string errorTitle, string errorMessage, string okButtonText)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (this != null && !IsFinishing)
                {
                    await DialogService.Show(new ConfirmBoxTexts { Title = errorTitle, Description = errorMessage, OKBtnTxt = okButtonText });
                    InitForRepeatedLogin();                    
                }
            });
        }

        /// <summary>
        /// Accepting opens the other app's Play Store page. Either way, the screen is then reset
        /// for another login.
        /// </summary>
        public void DisplayErrorMessageWithLink(string errorTitle, string errorMessage, string okButtonText, string cancelText)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (this != null && !IsFinishing)
                {
                    var result = await DialogService.Show(new ConfirmBoxTexts { Title = errorTitle, Description = errorMessage, OKBtnTxt = okButtonText, CancelBtnTxt = cancelText });

                    if (result)
                        GoToUrlOfOtherApp();

                    InitForRepeatedLogin();                    
                }
            });
        }

        /// <summary>
        /// SetPackage limits the intent to the Play Store app. If that app cannot handle it,
        /// StartActivity throws, the exception is swallowed, and nothing visible happens.
        /// </summary>
        private void GoToUrlOfOtherApp()
        {
            string url = Configuration.Conf.LinkToStaffInGooglePlay;
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
            var uri = Android.Net.Uri.Parse(url);
            intent.SetData(uri);
            intent.SetPackage("com.android.vending");
            try
            {
                StartActivity(intent);
            }
            catch(System.Exception)
            {
            }
        }

        /// <summary>
        /// Here step-up is optional: accepting runs StepUp, and declining goes on into onboarding
        /// at the current level.
        /// </summary>
        public void WarningSuggestStepUp(string title, string message, string ok, string cancel)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (this != null && !IsFinishing)
                {
                    var result = await DialogService.Show(new ConfirmBoxTexts { Title = title, Description = message, OKBtnTxt = ok, CancelBtnTxt = cancel });

                    if (result)
                        StepUp();
                    else
                        StartOnboarding();
                }
            });
        }

        /// <summary>
        /// Here step-up is required: declining returns to the login buttons instead of going on
        /// into onboarding.
        /// </summary>
        public void WarningStepupIsNeeded(string title, string message, string ok, string cancel)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (this != null && !IsFinishing)
                {
                    var result = await DialogService.Show(new ConfirmBoxTexts { Title = title, Description = message, OKBtnTxt = ok, CancelBtnTxt = cancel });

                    if (result)
                        StepUp();
                    else
                        InitForRepeatedLogin();
                }
            });
        }

        /// <summary>
        /// Shows the buttons, resets the usage counters and clears the profile. It then
        /// re-subscribes using the same remove-then-add pattern as OnResume, so the handlers are
        /// never attached twice.
        /// </summary>
        public void InitForRepeatedLogin()
        {
            LoadLoginOptions();
            _viewModel.ResetUsageCounters();
            _viewModel.CleanProfile();
            AuthenticationManager authManager = HttpClientManager.Instance.AuthenticationManager;
            authManager.OnCompleted -= OnAuthCompleted;
            authManager.OnError -= OnAuthError;
            authManager.OnCompleted += OnAuthCompleted;
            authManager.OnError += OnAuthError;
        }

        /// <summary>
        /// The handlers must be removed because AuthenticationManager hangs off the shared
        /// HttpClientManager.Instance. Otherwise it would keep this destroyed activity reachable
        /// and keep calling into it.
        /// </summary>
        protected override void OnDestroy()
        {
            AuthenticationManager authManager = HttpClientManager.Instance.AuthenticationManager;
            authManager.OnCompleted -= OnAuthCompleted;
            authManager.OnError -= OnAuthError;
            base.OnDestroy();
        }

        /// <summary>
        /// Clears the counters and all device data, then hides the login buttons. They stay hidden
        /// after the confirmation dialog is dismissed.
        /// </summary>
        async void HardResetDevice(Object sender, EventArgs args)
        {
            _viewModel.ResetUsageCounters();
            await _viewModel.CleanEverythingOnDevice();
            HideLoginOptions();
            await DialogService.Show(new ConfirmBoxTexts
            {
                Title = "RESET_DEVICE_CONFIRMBOX_TITLE".Translate(),
                Description = "RESET_DEVICE_CONFIRMBOX_MESSAGE".Translate(),
                OKBtnTxt = "RESET_DEVICE_CONFIRMBOX_OK".Translate()
            });
        }

        /// <summary>
        /// Touches views directly rather than dispatching to the main thread, so callers must
        /// already be on the UI thread.
        /// </summary>
        public void LoadLoginOptions()
        {
            _button1.Visibility = ViewStates.Visible;
            _button2.Visibility = ViewStates.Visible;
        }

        public void HideLoginOptions()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _button1.Visibility = ViewStates.Gone;
                _button2.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Disables the buttons together with showing the progress bar, so a login cannot start
        /// while work is in progress.
        /// </summary>
        public void ShowSpinner()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Visibility = ViewStates.Visible;
                _button1.Enabled = false;
                _button2.Enabled = false;
            });
        }

        public void HideSpinner()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Visibility = ViewStates.Gone;
                _button1.Enabled = true;
                _button2.Enabled = true;
            });
        }

        public void StartOTPPage()
        {
            InitializeViewModelOnboarding(StartOTPActivity);
        }


        /// <summary>
        /// Does nothing when ServiceOperationUtils.CheckIfShouldContinue says no. Any non-null
        /// result, true or false, opens the next view. A null result aborts: the flag is cleared,
        /// the abort dialog is shown and the profile is cleaned. The progress bar is hidden on both
        /// paths.
        /// </summary>
        public void InitializeViewModelOnboarding(Action<OnboardingViewModel> openNextView)
        {
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            _viewModel.OnboardingStarting = true;

            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                _progressBar.Visibility = ViewStates.Visible;

                bool? result;

                OnboardingViewModel onboardingViewModel = new OnboardingViewModel();
                result = await onboardingViewModel.LoadOnboardingFromLogin();

                if (result.HasValue)
                {
                    openNextView(onboardingViewModel);
                }
                else
                {
                    _viewModel.OnboardingStarting = false;
                    var confirm = onboardingViewModel.AbortOnboardingConfirmBox();
                    await DialogService.Show(confirm);

                    _viewModel.CleanProfile();
                }

                _progressBar.Visibility = ViewStates.Gone;
            });
        }

        public void StartOnboarding()
        {
            InitializeViewModelOnboarding(StartOnboardingActivity);
        }


        /// <summary>
        /// The view model is handed over through a static field because an intent cannot carry it.
        /// NewTask with ClearTask clears the existing task, so the login screen is not left behind
        /// on the back stack.
        /// </summary>
        public void StartOnboardingActivity(OnboardingViewModel onboardingViewModel)
        {
            LogUtils.LogMessageForReport("StartOnboarding-1 OnboardingStarted", LogLevel.Verbose, null, null);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                OnboardingActivity.StaticOnboardingViewModel = onboardingViewModel;
                StartActivity(new Android.Content.Intent(this, typeof(OnboardingActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            });
        }

        /// <summary>
        /// Same hand-over as StartOnboardingActivity, but through OTPSelectionActivity's static
        /// field.
        /// </summary>
        public void StartOTPActivity(OnboardingViewModel onboardingViewModel)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                OTPSelectionActivity.StaticOnboardingViewModelViewModel = onboardingViewModel;
                StartActivity(new Android.Content.Intent(this, typeof(OTPSelectionActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            });
        }



        /// <summary>
        /// Finishing after the start means Back from the PIN screen does not return here.
        /// </summary>
        public void EnterPincode()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                StartActivity(typeof(LoginWithPinActivity));
                Finish();
            });
        }

        /// <summary>
        /// Forwards permission results to MAUI's Platform so that permission requests made through
        /// it can complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
