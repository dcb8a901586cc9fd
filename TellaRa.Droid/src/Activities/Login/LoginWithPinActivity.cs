/*
 * Unlocks a saved account with a PIN or biometrics, and otherwise sends the user back to
 * LoginActivity. OnCreate wires the PIN button, the Enter key, the keyboard Done action and the
 * fingerprint button; OnResume can also prompt biometrics straight away. A PIN goes through
 * EnterPressed, then LoginWithPin, then LoginUser, while an approved biometric goes straight to
 * LoginUser. LoginUser fetches the profile and hands over to StartOnboarding, which opens either
 * OnboardingActivity or MainActivity. ShowSpinner and HideSpinner set and clear _lockLoginAttempt
 * together, and every input handler checks that flag, so a second attempt cannot start while one
 * is running.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.Maui.ApplicationModel;
using AndroidX.Activity;
using CommonServiceLocator;
using TellaRa.Droid.Activities.Onboarding;
using TellaRa.Droid.FireBase;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Enums;
using TellaRa.Enums.BioAuth;
using TellaRa.Extensions;
using TellaRa.Models.Common;
using TellaRa.Resources.Strings;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using System;
using System.Collections.Generic;
using System.Dynamic;
using TellaRa.ServiceManagers;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using TellaRa.ViewModels.Login;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Onboarding;
using TellaRa.Droid.Activities.Partials;
using Android.Graphics.Drawables;

namespace TellaRa.Droid.Activities.Login
{
    /// <summary>
    /// The listed ConfigurationChanges make Android deliver keyboard, orientation and screen-size
    /// changes to this activity instead of recreating it; Exported = false keeps other apps from
    /// starting it.
    /// </summary>
    [Activity(Label = "Login med Pinkode skærm", Theme = "@style/AulaDarkColorMainAppCompatTheme",
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout,
        Exported = false)]
    public class LoginWithPinActivity : FragmentActivity
    {
        /// <summary>
        /// This is static, so the value is shared by every instance; StartMainActivity reads it to
        /// choose between finishing with Result.Ok and starting a fresh MainActivity.
        /// </summary>
        public static bool MainActivityIsInTheStack;
        /// <summary>
        /// Holds a copy of the static flag, taken in OnCreate.
        /// </summary>
        private bool _mainActivityIsInTheStack;

        private static readonly LoggingServiceManager _loggingServiceManager = new LoggingServiceManager();
        private readonly PinCodeViewModel? _pinVM = new ();
        private EditText? _pin;
        private ProgressBar? _progressBar;
        /// <summary>
        /// True while the spinner is on or a logout is running; the click, key and editor handlers
        /// check it before starting another login.
        /// </summary>
        private bool _lockLoginAttempt;
        private BackButtonPressedHandler? _backHandler;
        private Button? startFingerprint;
        /// <summary>
        /// Makes ShowSpinner and HideSpinner act only on a real change, so repeated calls from
        /// different paths toggle the progress bar and the lock once.
        /// </summary>
        private bool _spinnerIsOn;
        private readonly HandlingStressClickHelper _stressClickHelper = new();

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Marks the saved state so that OnCreate can tell a recreated instance from a fresh
            // launch and redirect it.
            outState.PutInt("SavedInstance", 1);
        }

        protected override void OnStop()
        {
            // Hiding here also clears _lockLoginAttempt, so inputs are not left locked when the
            // user returns to the screen.
            HideSpinner();

            base.OnStop();
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // && binds tighter than ||, so this reads (restored with the marker) OR (no saved
            // account). A fresh launch with a saved account falls through; a restored bundle
            // holding SavedInstance=1 redirects even when an account exists.
            if (savedInstanceState != null && savedInstanceState.GetInt("SavedInstance") > 0 || !AccountExists())
            {
                //Overrides the standard behaviour, which restarts the Activity to the last State
                base.OnCreate(null); 
                var activityIntent = new Intent(this, typeof(LoginActivity));
                // NewTask | ClearTask empties the task, so this screen is not left underneath
                // LoginActivity.
                activityIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(activityIntent);
                // Finish and return come before SetContentView, so none of the view lookups below
                // run on the redirect path.
                Finish();
                return;
            }

            base.OnCreate(savedInstanceState);
            _mainActivityIsInTheStack = MainActivityIsInTheStack;
            
            SetContentView(Resource.Layout.Login_with_pin);

            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            RemoteNotificationsUtils.IsPlayServicesAvailable(this);

            startFingerprint = FindViewById<Button>(Resource.Id.btnStartFingerPrint);
            // This is called without await. OnCreate keeps wiring views while InitViewModelValues
            // runs, and the visibility is applied later through the main thread.
            CreateViewModelAndSetFingerprintVisibility();

            var description = FindViewById<TextView>(Resource.Id.txt_number_description);
            var hintdescriptionfour = FindViewById<TextView>(Resource.Id.txt_number_hint4);
            _pin = FindViewById<EditText>(Resource.Id.et_pin);
            var loginReasonBtn = FindViewById<Button>(Resource.Id.btnLogin);
            var loginBtn = FindViewById<Button>(Resource.Id.btnEnterPin);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);


            _pin.Hint = PinCodeViewModel.AccessInsertPinHint;
            _pin.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.et_pin_hint));
            description.Text = PinCodeViewModel.DescriptionTxt;
            hintdescriptionfour.Text = PinCodeViewModel.Hint6NumberTxt;
            startFingerprint.Text = PinCodeViewModel.StartFingerprint;
            loginReasonBtn.Text = PinCodeViewModel.LogOutBtnTxt;
            loginBtn.Text = PinCodeViewModel.LoginBtnTxt;
            
            _pin.EditorAction += PinEditorAction;

            // The three button handlers go through _stressClickHelper and then check the lock, so
            // a tap during a running attempt does nothing.
            startFingerprint.Click += delegate
            {
                _stressClickHelper.Run(() =>
                {
                    if (!_lockLoginAttempt)
                    {
                        CheckFingerprint();
                    }
                });
            };
            loginReasonBtn.Click += delegate
            {
                _stressClickHelper.Run(() =>
                {
                    if (!_lockLoginAttempt)
                    {
                        ProfileUtils.ShowLogoutConfirmDialog(this, LogOutBtn_Click);
                    }
                });
            };
            loginBtn.Click += (sender, e) =>
            {
                _stressClickHelper.Run(() =>
                {
                    if (!_lockLoginAttempt)
                    {
                        EnterPressed(sender, e);
                    }
                });
            };
            // Handled starts as false so ordinary keys still reach the EditText. Only Enter
            // key-down is consumed, and only while unlocked; this path calls EnterPressed without
            // _stressClickHelper.
            _pin.KeyPress += (sender, e) => 
            {
                e.Handled = false;
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    if(_lockLoginAttempt == false)
                    {
                        EnterPressed(sender, e);
                        e.Handled = true;
                    }
                }
            };
        }

        protected override void OnDestroy()
        {
            // Removes the back callback registered in OnCreate when the activity is destroyed.
            _backHandler?.Remove();
            base.OnDestroy();
        }

        void PinEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action is consumed; any other editor action keeps its default
            // handling.
            e.Handled = false;
            if (e.ActionId == ImeAction.Done)
            {
                _stressClickHelper.Run(() =>
                {
                    if (!_lockLoginAttempt)
                    {
                        EnterPressed(sender, e);
                    }
                });
                e.Handled = true;
            }
        }

        private async Task CreateViewModelAndSetFingerprintVisibility()
        {
            // On this device check the button is hidden and InitViewModelValues is skipped;
            // OnPause and OnResume skip their biometric calls behind the same check.
            if (DeviceUtils.IsSamsungVersion7())
            {
                SetFingerprintBtnVisibility(ViewStates.Gone);
            }
            else
            {
                await _pinVM.InitViewModelValues();
                SetFingerprintBtnVisibility(_pinVM.IsBiometricAuthPossible ? ViewStates.Visible : ViewStates.Gone);
            }
        }

        private void SetFingerprintBtnVisibility(ViewStates viewStates)
        {
            // This can run after an await on a background thread, so the view is changed on the
            // main thread.
            ThreadingUtils.ExecuteOnMainThread(() => 
            { 
                startFingerprint.Visibility = viewStates; 
            });
        }

        private bool AccountExists()
        {
            return HttpClientManager.Instance.AuthenticationManager.AccountSaved;
        }

        protected override void OnPause()
        {
            if (!DeviceUtils.IsSamsungVersion7())
            {   //GUARD AgainstBioAuthNotSupported
                // Cancels any biometric prompt still pending when the screen leaves the
                // foreground.
                _pinVM.AbortBioAuth();
            }
            base.OnPause();
            // Paired with the subscribe in OnResume, so only a resumed screen reacts to logout
            // messages.
            LoginMessagingCenter.UnsubscribeLogoutIfPinCodeView(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            // Stays true until StartOnboarding finds no onboarding pending and clears it.
            SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = true;
            if (!DeviceUtils.IsSamsungVersion7()) //GUARD AgainstBioAuthNotSupported
            {
                if (SecureStorageManager.IsBiometricsSet())
                {
                    // onLoad: true means that if biometrics are not installed, CheckFingerprint
                    // shows no reactivation dialog on screen entry.
                    CheckFingerprint(onLoad: true); //Prompt the users biometric instantly
                }
            }
            LoginMessagingCenter.SubscribeLogoutIfPinCodeView(this, UserClickedLogOutInErrorDialog);
        }

        /// <summary>
        /// If CheckFingerprint flagged SetBiometricsAfterPincode, a correct PIN first goes through
        /// biometric authentication, with LoginUser and this method passed as the callbacks.
        /// Otherwise the user is logged in directly.
        /// </summary>
        private void LoginWithPin(object? sender, bool? e)
        {
            Task.Run(async () => {
                if (_pinVM.SetBiometricsAfterPincode)
                {
                    await DroidBiometricsUtils.AuthenticateBiometrics(this, LoginUser, LoginWithPin, LoginUser);
                }
                else
                {
                    LoginUser(sender, e);
                }
            });
        }

        void EnterPressed(object? sender, EventArgs? a)
        {
            // Task.Run returns at once, so ShowSpinner below runs right after the work is
            // scheduled and locks input during the checks.
            Task.Run(async() =>
            {
                bool isServerDead = !await _pinVM.AulaIsAlive();
                // When the server is unreachable or the app is deprecated, this path only hides
                // the spinner and returns, leaving the typed PIN in the field.
                if (isServerDead || await _pinVM.IsAppDeprecated() == true)
                {
                    HideSpinner();
                    return;
                }

                var errors = _pinVM.ValidatePin(_pin.Text);

                // With no confirm box the PIN passed validation and login continues. With one, the
                // error dialog is shown and the lock is released so the user can retry.
                if (!errors.ShowConfirmBox)
                {
                    LogUtils.LogMessageForReport("EnterPressed(PinValidation)-1: No errors", LogLevel.Info);
                    LoginWithPin(sender, default);
                }
                else
                {
                    LogUtils.LogMessageForReport("EnterPressed(PinValidation)-2: With errors", LogLevel.Info, "The user got error message: " + errors.Description);
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        new CustomDialog(this, errors, null, null).Show();
                        _lockLoginAttempt = false;
                        HideSpinner();
                    });
                }
                // Runs after both validation branches, so the field is cleared whether the PIN was
                // accepted or rejected.
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _pin.Text = "";
                });
            });
            ShowSpinner();
        }

        private void LogOutBtn_Click(object? sender, bool? e)
        {
            Logout();
        }

        /// <summary>
        /// Called through LoginMessagingCenter. The dialog is shown only if CheckIfShouldContinue
        /// allows it, and confirming it logs out.
        /// </summary>
        private void UserClickedLogOutInErrorDialog(object? arg1, bool performUnregisterDevice)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (ServiceOperationUtils.CheckIfShouldContinue(this))
                {
                    new CustomDialog(this, _pinVM.ErrorWhenTokenIsFailing(), (_, _) =>
                    {
                        Logout();
                    }, null).Show();
                }
            });
        }

        private async void Logout()
        {
            // The lock is set before the awaited logout so no login can start meanwhile;
            // ShowSpinner sets it again on the main thread.
            _lockLoginAttempt = true;
            ShowSpinner();
            await ProfileUtils.Logout(this, true, true);
            this?.HideSpinner();
            // Reports a finished login with false once logout completes.
            LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
        }

        /// <summary>
        /// With biometrics installed, biometric login runs. If not, and the button was tapped (not
        /// onLoad) while biometric auth is possible, the user is flagged for enrolment after the
        /// next PIN login, the button is hidden and an info dialog is shown. Otherwise nothing
        /// happens.
        /// </summary>
        private void CheckFingerprint(bool onLoad = false)
        {

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_pinVM.BiometricsAreInstalled)
                {
                    LoginWithFingerPrint(this, default);
                }
                else
                {
                    if (!onLoad && _pinVM.IsBiometricAuthPossible)
                    {
                        _pinVM.SetBiometricsAfterPincode = true;
                        startFingerprint.Visibility = ViewStates.Gone;
                        var dialog = new CustomDialog(this, _pinVM.ReactivateBiometricsInfo(), null, null);
                        dialog.Show();
                    }
                }
            });
        }

        /// <summary>
        /// Its signature matches the dialog callback, so the denied-but-retryable branch passes
        /// this method back in as the retry action.
        /// </summary>
        void LoginWithFingerPrint(object? sender, bool? a)
        {
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                bool isServerDead = !await _pinVM.AulaIsAlive();
                if (isServerDead || await _pinVM.IsAppDeprecated() == true)
                {
                    LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
                    return;
                }

                var confirmBoxTexts = await BiometricUtils.AuthenticateBiometric();
                // The activity is checked again after the prompt, because the user may have left
                // the screen while it was open.
                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                {
                    LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
                    return;
                }

                // Three outcomes are handled: denied with retry shows a dialog that reruns this
                // method; denied-supported shows a plain dialog and reports failure; approved logs
                // in. Any other status, or a denial without a confirm box, does nothing further.
                if (confirmBoxTexts.Key == BioAuthStatus.BIOAUTH_DENIED && confirmBoxTexts.Value?.ShowConfirmBox == true)
                {
                    LogUtils.LogMessageForReport($"LoginWithFingerPrint-1: CanTryAgain");
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        new CustomDialog(this, confirmBoxTexts.Value, LoginWithFingerPrint, null).Show();
                    });
                }
                else if (confirmBoxTexts.Key == BioAuthStatus.BIOAUTH_DENIED_SUPPORTED && confirmBoxTexts.Value?.ShowConfirmBox == true)
                {
                    LogUtils.LogMessageForReport($"LoginWithFingerPrint-2: CanNotTryAgain");
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        new CustomDialog(this, confirmBoxTexts.Value, null, null).Show();
                        LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
                    });
                }
                else if (confirmBoxTexts.Key == BioAuthStatus.BIOAUTH_APPROVED)
                {
                    LogUtils.LogMessageForReport($"LoginWithFingerPrint-3: Fingerprint Accepted");
                    LoginUser(this, default);
                }
            });
        }

        /// <summary>
        /// Runs in the background: starts the login timer, hides the keyboard, shows the spinner
        /// and fetches the profile. The nullable ShowConfirmBox picks the branch: true means a
        /// dialog, false means success, and a null result means an error. SetLastActive runs after
        /// every branch.
        /// </summary>
        private void LoginUser(object? sender, bool? a)
        {
       
            Task.Run(async () =>
            {
                LoginPageViewModel.StartLoginTimer();
                if (CurrentFocus != null)
                {
                    InputMethodManager? imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                }
                ShowSpinner();
                LogUtils.LogMessageForReport("PinOrBioAccepted");
                var fetchProfileResult = await _pinVM.FetchProfile();
                LogUtils.LogMessageForReport($"LoginUser-1: Profile was fetched");

                if (fetchProfileResult?.ShowConfirmBox == true)
                {
                    LogUtils.LogMessageForReport($"LoginUser-1-1 Pop-up description: {fetchProfileResult?.Description!}");
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // HideSpinner and the failure notification run only after the awaited Show
                        // completes.
                        await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(fetchProfileResult);
                        HideSpinner();
                        LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
                    });
                }
                else if (fetchProfileResult?.ShowConfirmBox == false)
                {
                    LogUtils.LogMessageForReport($"LoginUser-1-2: No errors yet. User is logging in");
                    // The spinner is left on here. StartOnboarding's own ShowSpinner call then
                    // does nothing because _spinnerIsOn is already true.
                    StartOnboarding();
                }
                else
                {
                    LogUtils.LogMessageForReport("LoginUser-1-3: User had some sort of error resulting in null response from Fetch profile", LogLevel.Error);
                    HideSpinner();
                    LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(this, false);
                }
                SessionPromptManager.SetLastActive();
            });
        }

        /// <summary>
        /// The body is empty, so the back callback registered in OnCreate performs no action on
        /// this screen.
        /// </summary>
        public void OnBackButtonPressed()
        {
            return; // Overridden
        }

        /// <summary>
        /// LoadOnboarding yields true, false or null. True opens onboarding. False uploads crash
        /// reports, clears the in-progress flag and opens the main screen. Null shows an abort
        /// dialog and resets the profile singleton. The spinner is hidden only on the null branch
        /// or on an exception.
        /// </summary>
        public void StartOnboarding()
        {
            Task.Run(async () =>
            {
                try
                {
                    ShowSpinner();
                    var onboardingViewModel = new OnboardingViewModel();
                    LogUtils.LogMessageForReport("StartOnboarding-1: Check if user should onboard or just log in");

                    // Fire-and-forget: this only logs and does not delay loading the onboarding.
                    CheckAndLogVoiceover();

                    var onboardingPending = await onboardingViewModel.LoadOnboarding();

                    if (onboardingPending == true)
                    {
                        LogUtils.LogMessageForReport("PinloginSuccess OnboardingPending");

                        StartOnboardingActivity(onboardingViewModel);

                    }
                    else if (onboardingPending == false)
                    {
                        LogUtils.LogMessageForReport("PinloginSuccess NoOnboarding");
                        _loggingServiceManager.LogAllCrashReportsToBackend();
                        SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = false;
                        StartMainActivity();
                    }
                    else
                    {
                        HideSpinner();
                        LogUtils.LogMessageForReport("Aborting onboarding - Something went wrong in onboardingViewModel.LoadOnboarding", LogLevel.Critical);
                        var abortOnboardingConfirmBox = onboardingViewModel.AbortOnboardingConfirmBox();
                        ThreadingUtils.ExecuteOnMainThread(() =>
                        {
                            new CustomDialog(this, abortOnboardingConfirmBox, null, null).Show();
                        });

                        ProfileManager.Instance.ResetProfileSingleton();
                    }
                    // Runs after any of the three branches, but is skipped when an exception jumps
                    // to the catch.
                    SessionPromptManager.SetLastActiveAndClearAllLocalStorageTimeValues();
                }
                catch
                {
                    // Any exception just releases the spinner and the lock; nothing is logged or
                    // shown to the user.
                    HideSpinner();
                }
            });
        }

        private void CheckAndLogVoiceover()
        {
            Task.Run(() =>
            {
                var accessibilityManager = (AccessibilityManager) GetSystemService(AccessibilityService);
                if (accessibilityManager is null) return;

                var isAccessibilityEnabled = accessibilityManager.IsEnabled;
                var isExploreEnabled = accessibilityManager.IsTouchExplorationEnabled;
                // Treated as screen reader on only when accessibility and touch exploration are
                // both enabled; nothing is logged otherwise.
                var isVoiceoverEnabled = isAccessibilityEnabled && isExploreEnabled;
                if (isVoiceoverEnabled)
                {
                    LogUtils.LogMessageForReport("Voiceover is turned on");
                }
            });
        }

        public void StartOnboardingActivity(OnboardingViewModel onboardingViewModel)
        {
            // The view model is handed over through a static field, not the intent, and is
            // assigned before StartActivity is posted to the main thread.
            OnboardingActivity.StaticOnboardingViewModel = onboardingViewModel;
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                StartActivity(new Intent(this, typeof(OnboardingActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            });
        }

        private void StartMainActivity()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // When MainActivity is already in the stack, this screen finishes with Result.Ok
                // instead of starting a new MainActivity in a cleared task.
                if (MainActivityIsInTheStack)
                {
                    SetResult(Result.Ok);
                    Finish();
                    return;
                }
                StartActivity(new Intent(this, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            });
        }

        public void ShowSpinner()
        {
            // These UI changes are posted to the main thread, so the lock only takes effect once
            // that post runs.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (!_spinnerIsOn)
                {
                    _progressBar.Visibility = ViewStates.Visible;
                    _lockLoginAttempt = true;
                    _spinnerIsOn = true;
                }
            });
        }

        public void HideSpinner()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Clearing the lock here is what lets the click, key and editor handlers accept
                // input again.
                if (_spinnerIsOn)
                {
                    _progressBar.Visibility = ViewStates.Gone;
                    _lockLoginAttempt = false;
                    _spinnerIsOn = false;
                }
            });
        }
    }
}
