/*
 * Runs a step-by-step onboarding wizard. An OnboardingViewModel is handed over through a static
 * field, and its step list decides both the pager pages and how many progress buttons are shown.
 * The Next handler validates the current step and saves it by step type. Depending on the result
 * it stays on the page, shows a dialog, advances the pager, or, on the last step, completes
 * onboarding and replaces the task with MainActivity. The current step is the view model's
 * ProgressIndex, and only SwitchActiveProgressButton changes it. Disable flags and a stress-click
 * helper keep the async Next and Back handlers from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Onboarding;
using TellaRa.Models.Common;
using TellaRa.Utils;
using TellaRa.ViewModels.Login;
using TellaRa.ViewModels.Onboarding;
using TellaRa.Services.Singleton;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using Android.App;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Onboarding.AppOnboarding;
using TellaRa.Droid.Activities.Onboarding.Policy;
using TellaRa.Droid.Activities.Onboarding.MasterData;
using TellaRa.Droid.Activities.Onboarding.Consent;
using TellaRa.Droid.Activities.Onboarding.AdditionalMasterData;
using TellaRa.Droid.Activities.UserProfile.NotificationSettings;

using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Extensions;
using TellaRa.ViewModels.MasterData;
using TellaRa.ViewModels.Consent;

namespace TellaRa.Droid.Activities.Onboarding
{
    [Activity(Theme = "@style/AulaDarkColorMainAppCompatTheme",
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard,
              Exported = false)]
    public class OnboardingActivity : AulaBaseFragmentActivity
    {
        /// <summary>
        /// Must be assigned before this activity starts. OnCreate moves it into
        /// _onboardingViewModel and sets it back to null, so each assigned view model is taken by
        /// one OnCreate only.
        /// </summary>
        public static OnboardingViewModel StaticOnboardingViewModel;
        private OnboardingViewModel _onboardingViewModel;
        private ProgressBar _progressBarCenter;
        private ProgressBar _progressBarBelowCenter;
        private RelativeLayout _loadingScreen;
        private LinearLayout _nextBtn;
        private TextView _nextBtnTextView;
        private LinearLayout _backBtn;
        private SwipeDisabledViewPager _onboardingViewPager;
        private PagerAdapter _onboardingViewAdapter;
        /// <summary>
        /// The pager position is not tracked separately. Every handler reads the step index from
        /// the view model, so it must be updated together with the pager.
        /// </summary>
        private int _progressIndex => _onboardingViewModel.OnboardingSteps.ProgressIndex;
        /// <summary>
        /// Indexed by step position, so the view model's Steps.Count must not exceed these six
        /// entries.
        /// </summary>
        private List<Button> _progressButtons;
        /// <summary>
        /// Records that the fingerprint offer was answered or skipped. The re-entered Next click
        /// can then go past RegistrerFingerprint and save the PIN.
        /// </summary>
        private bool _isBioAuthSet;
        /// <summary>
        /// These flags are only checked at the top of each handler. Every exit path of a handler
        /// has to clear its flag, or the button stays dead.
        /// </summary>
        private bool _nextBtnDisabled;
        private bool _backBtnDisabled;
        private BackButtonPressedHandler _backHandler;

        readonly HandlingStressClickHelper _stressClickHelper =
            new HandlingStressClickHelper();


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            LoginPageViewModel.StopAndLogLoginTimer();

            // Stops before the static view model is taken or the layout is inflated when the app
            // state reports destroyed.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            _onboardingViewModel = StaticOnboardingViewModel;
            StaticOnboardingViewModel = null;

            SetContentView(Resource.Layout.OnboardingView);

            // System back presses go to the same handler as the on-screen Back button. The
            // callback is removed again in OnDestroy.
            _backHandler = new BackButtonPressedHandler(new Action(OnBackButtonPressed));
            OnBackPressedDispatcher.AddCallback(_backHandler);


            _progressBarCenter = FindViewById<ProgressBar>(Resource.Id.progressBarCenter);
            _progressBarBelowCenter = FindViewById<ProgressBar>(Resource.Id.progressBarBelowCenter);
            _loadingScreen = FindViewById<RelativeLayout>(Resource.Id.progressBarRelativeView);
            
            // The loading overlay covers view binding and adapter creation, and it is hidden again
            // at the end of OnCreate.
            _progressBarBelowCenter.Visibility = ViewStates.Visible;
            _loadingScreen.Visibility = ViewStates.Visible;

            // Needs _onboardingViewModel, because the step count and button texts come from it.
            BindView();

            _onboardingViewPager = FindViewById<SwipeDisabledViewPager>(Resource.Id.OnboardingViewPager);
            // The activity is passed to the adapter as the parent that some step fragments
            // receive.
            _onboardingViewAdapter = new OnboardingFragmentPagerAdapter(SupportFragmentManager, _onboardingViewModel, this);


            _onboardingViewPager.Adapter = _onboardingViewAdapter;


            _progressBarBelowCenter.Visibility = ViewStates.Gone;
            _loadingScreen.Visibility = ViewStates.Gone;
        }

        private void GoToMainView()
        {
            SessionPromptManager.SetLastActive();
            SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = false;
            StartActivity(new Intent(this, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            Finish();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        private void BindView()
        {
            _progressButtons = new List<Button>
            {
                FindViewById<Button>(Resource.Id.AccountButton),
                FindViewById<Button>(Resource.Id.PolicyButton),
                FindViewById<Button>(Resource.Id.MasterDataButton),
                FindViewById<Button>(Resource.Id.ConsentButton),
                FindViewById<Button>(Resource.Id.AdditionalMasterdataButton),
                FindViewById<Button>(Resource.Id.NotificationSettingsButton)
            };

            // Only the first Steps.Count buttons are made visible, for example three steps show
            // Account, Policy and MasterData. The rest keep their layout visibility.
            for (var i = 0; i < _onboardingViewModel.OnboardingSteps.Steps.Count; i++)
            {
                _progressButtons[i].Visibility = ViewStates.Visible;
            }

            _nextBtn = FindViewById<LinearLayout>(Resource.Id.nextOnboardingButton);
            _backBtn = FindViewById<LinearLayout>(Resource.Id.BackOnBoardingButton);
            _nextBtnTextView = FindViewById<TextView>(Resource.Id.NextOnBoardingText);

            _nextBtn.ContentDescription = _onboardingViewModel.OnboardingSteps.NextStep;
            // PreviousStep is read from the type, while NextStep comes from this instance's step
            // list.
            _backBtn.ContentDescription = OnboardingStepsViewModel.PreviousStep;

            _nextBtn.Click += (s, e) =>
            {
                _stressClickHelper.Run(() => _nextBtn_Click(s, e));
            };

            _backBtn.Click += (s, e) =>
            {
                _stressClickHelper.Run(() => OnBackButtonClick(s, e));
            };

            _nextBtnTextView.Text = _onboardingViewModel.OnboardingSteps.NextStep;
        }

        /// <summary>
        /// Can also be re-entered from the fingerprint callbacks with _isBioAuthSet already true.
        /// On that pass the AppOnboarding case skips the fingerprint offer and saves the PIN.
        /// </summary>
        private async void _nextBtn_Click(object sender, EventArgs e)
        {
            if (_nextBtnDisabled)
            {
                return;
            }

            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            // Set before the first await so a second tap during validation or saving returns at
            // the flag check.
            DisableNextButton();
            // Hides the keyboard and drops focus from any input field before the step is validated
            // and the page changes.
            if (CurrentFocus != null)
            {
                var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                CurrentFocus.ClearFocus();
            }

            // True means continue after the switch. The save calls overwrite it with their result,
            // and false keeps the user on the current page with Next re-enabled.
            bool showConfirmBox = true;
            ConfirmBoxTexts confirmBoxTexts = null;

            // Each case either returns early or leaves confirmBoxTexts and showConfirmBox for the
            // checks that follow the switch.
            switch (_onboardingViewModel.OnboardingSteps.Steps[_progressIndex])
            {
                case OnboardingStep.AppOnboarding:
                    confirmBoxTexts = await _onboardingViewModel.AppOnboardingViewModel.ValidateData();

                    // With valid input, the first pass only opens the fingerprint offer and
                    // returns. The offer's outcome sets _isBioAuthSet and calls this method again,
                    // which then saves the PIN.
                    if (confirmBoxTexts?.ShowConfirmBox != true)
                    {
                        if (!_isBioAuthSet)
                        {
                            await RegistrerFingerprint();
                            EnableNextButton();
                            return;
                        }
                        // Cleared before saving, so a later visit to this step asks about the
                        // fingerprint again.
                        _isBioAuthSet = false;

                        StartSpinner();
                        showConfirmBox = await _onboardingViewModel.AppOnboardingViewModel.SavePinCode();
                        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                        {
                            return;
                        }

                        StopSpinner();
                    }

                    break;
                case OnboardingStep.Consents:
                    confirmBoxTexts = await _onboardingViewModel.ConsentVM.ValidateData();

                    var consentViewModel = _onboardingViewModel.ConsentVM;
                    // A null view model or a null list counts as having consents. An empty list
                    // skips SaveChanges, but showConfirmBox stays true, so the wizard still
                    // advances when validation shows no modal.
                    var hasConsents = consentViewModel?.InstitutionProfileConsents?.Any() ?? true;
                    var showModal = confirmBoxTexts?.ShowConfirmBox == true;
                    if (hasConsents && !showModal)
                    {
                        StartSpinner();
                        showConfirmBox = await _onboardingViewModel.ConsentVM.SaveChanges(true);
                        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                        {
                            return;
                        }

                        StopSpinner();
                    }

                    break;

                case OnboardingStep.PolicyAcceptance:

                    var valid = await _onboardingViewModel.PolicyVM.ValidateData();
   
                    // Only the flag is set and no Description is given. An invalid policy page is
                    // therefore held by the check after the switch without any dialog.
                    confirmBoxTexts = new ConfirmBoxTexts
                    {
                        ShowConfirmBox = !valid
                    };
   
                    break;
                case OnboardingStep.MasterData:
                    confirmBoxTexts = await _onboardingViewModel.MasterDataVM.ValidateData();

                    // When MasterData or its profile list is null or empty, the comparison with
                    // true fails. The method then re-enables Next and stays on the page.
                    if (_onboardingViewModel.MasterDataVM?.MasterData?.AllProfilesForCurrentUser.Any() != true)
                    {
                        EnableNextButton();
                        return;
                    }

                    if (confirmBoxTexts?.ShowConfirmBox != true)
                    {
                        StartSpinner();
                        showConfirmBox = await _onboardingViewModel.MasterDataVM.UpdateMasterData(true, false);
                        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                        {
                            return;
                        }
                        StopSpinner();
                    }
                    break;
                case OnboardingStep.AdditionalMasterData:

                    // This validation is synchronous, unlike the other steps.
                    confirmBoxTexts = _onboardingViewModel.AdditionalMasterDataVM.ValidateData();

                    if (confirmBoxTexts?.ShowConfirmBox != true)
                    {
                        StartSpinner();

                        showConfirmBox = await _onboardingViewModel.AdditionalMasterDataVM.SaveUnansweredAdditionalMaster();
                        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                        {
                            return;
                        }
                        StopSpinner();
                    }
                    break;
                case OnboardingStep.NotificationSettings:
                    // The adapter's CurrentFragment is the fragment its GetItem last built. Any
                    // other type sets showConfirmBox to false, so the user stays on the page.
                    var currentFragment = (_onboardingViewAdapter as OnboardingFragmentPagerAdapter)?.CurrentFragment;

                    if (currentFragment is NotificationSettingsEditFragment notificationSettingsFragment)
                    {
                        try
                        {
                            StartSpinner();

                            showConfirmBox = await notificationSettingsFragment.SaveSettings(false);

                            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                            {
                                return;
                            }
                        }
                        finally
                        {
                            // Runs on every exit from the try, including the early return.
                            StopSpinner();
                        }
                    }
                    else
                    {
                        showConfirmBox = false;
                    }

                    break;
            }

            if (!showConfirmBox)
            {
                EnableNextButton();
                return;
            }

            // A validation failure shows a dialog only when it has a Description. In both cases
            // Next is re-enabled and the pager does not move.
            if (confirmBoxTexts?.ShowConfirmBox == true)
            {
                if (string.IsNullOrWhiteSpace(confirmBoxTexts?.Description))
                {
                    EnableNextButton();
                    return;
                }
                new CustomDialog(this, confirmBoxTexts.Title, confirmBoxTexts.Description, confirmBoxTexts.OKBtnTxt)
                    .Show();

                EnableNextButton();
                return;
            }


            // The last step is reached when ProgressIndex equals Count - 1, for example index 5 of
            // six steps. OnBoardingCompleted is awaited only if the latest data policy is
            // unaccepted or a new institution needs master data. Otherwise res stays true and the
            // main view opens directly.
            if (_progressIndex == _onboardingViewModel.OnboardingSteps.Steps.Count - 1)
            {
                var res = true;
                if (!ProfileManager.Instance.IsLatestDataPolicyAccepted
                    || ProfileManager.Instance.HasNewInstitutionForMasterDataOnboarding)
                {
                    StartSpinner();

                    res = await _onboardingViewModel.OnBoardingCompleted();

                    StopSpinner();
                }

                if (res)
                {
                    LogUtils.LogMessageForReport(message: $"Onboarding_nextBtn_Click OnboardingCompleted", logLevel: TellaRa.Enums.LogLevel.Debug);
                    GoToMainView();
                }
                else
                {
                    EnableNextButton();
                }

                return;
            }

            // The new index is taken from the old ProgressIndex before SwitchActiveProgressButton
            // stores it. NextStep is read again afterwards, when the view model already holds the
            // new index.
            _onboardingViewPager.SetCurrentItem(_progressIndex + 1, true);
            SwitchActiveProgressButton(_progressIndex + 1);
            _nextBtnTextView.Text = _onboardingViewModel.OnboardingSteps.NextStep;
            _nextBtn.ContentDescription = _nextBtnTextView.Text;
            EnableNextButton();
        }


        /// <summary>
        /// Runs the same Next flow with null EventArgs, without going through the stress-click
        /// helper.
        /// </summary>
        private void ConfirmConsentsAndSave()
        {
            _nextBtn_Click(this, null);
        }

        /// <summary>
        /// Going back neither validates nor saves the current step. On the first step it shows a
        /// warning instead, and confirming that warning logs out.
        /// </summary>
        private void OnBackButtonClick(object sender, EventArgs e)
        {
            if (_backBtnDisabled)
            {
                return;
            }

            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }


            DisableBackButton();
            if (_progressIndex == 0)
            {
                var dialogTexts = _onboardingViewModel.OnboardingSteps.GetGoBackOnPage1Warning();

                new CustomDialog(this, dialogTexts,
                    (_, _) => { ProfileUtils.Logout(this, true, true); })
                    .Show();

                EnableBackButton();
                return;
            }

            _onboardingViewPager.SetCurrentItem(_progressIndex - 1, true);
            SwitchActiveProgressButton(_progressIndex - 1);

            _nextBtnTextView.Text = _onboardingViewModel.OnboardingSteps.NextStep;
            _nextBtn.ContentDescription = _nextBtnTextView.Text;

            EnableBackButton();
        }

        public void OnBackButtonPressed()
        {
            OnBackButtonClick(this, null);
        }

        private async void ErrorLoading(object sender, EventArgs e)
        {
            StartSpinner();
            await ProfileUtils.Logout(this, false, true);
            StopSpinner();
        }

        /// <summary>
        /// Restyles the button at the old ProgressIndex, restyles position, then stores position.
        /// The write must come last because _progressIndex reads the view model, so an earlier
        /// write would style the same button twice. For example, moving from 2 to 3 deselects
        /// button 2, selects button 3, then sets the index to 3.
        /// </summary>
        private void SwitchActiveProgressButton(int position)
        {
            _progressButtons[_progressIndex].Background = GetDrawable(Resource.Drawable.progress_button_not_selected);
            _progressButtons[position].Background = GetDrawable(Resource.Drawable.progress_button_selected);
            _progressButtons[_progressIndex].SetTextColor(Resources.GetColor(Resource.Color.onboarding_progress_btn_text_color_inactive, Theme));
            _progressButtons[position].SetTextColor(Resources.GetColor(Resource.Color.onboarding_progress_btn_text_color_active, Theme));
            _onboardingViewModel.OnboardingSteps.ProgressIndex = position;
        }

        /// <summary>
        /// When the device check excludes it or biometrics is not possible, no dialog appears. The
        /// step is marked answered and Next runs again straight away to save the PIN.
        /// </summary>
        private async Task RegistrerFingerprint()
        {
            if (!DeviceUtils.IsSamsungVersion7() 
                    && await BiometricUtils.IsBiometricAuthPossible())
            {
                new CustomDialog(this, AppOnboardingViewModel.MODAL_WANT_FINGERPRINT_TITLE,
                        AppOnboardingViewModel.MODAL_WANT_FINGERPRINT_CONTENT,
                        AppOnboardingViewModel.MODAL_FINGERPRINT_YES_BUTTON,
                        ConfirmFingerprint,
                        AppOnboardingViewModel.MODAL_FINGERPRINT_NO_BUTTON, FingerprintLoginDeclined)
                    .Show();
            }
            else
            {
                EnableNextButton();
                _isBioAuthSet = true;
                _nextBtn_Click(this, null);
            }
        }

        /// <summary>
        /// Declining and succeeding lead to the same continuation, which re-enables Next, marks the
        /// step answered and re-runs it.
        /// </summary>
        private void FingerprintLoginDeclined(object sender, bool? e)
        {
            EnableNextButton();
            _isBioAuthSet = true;
            _nextBtn_Click(sender, null);
        }

        private void OnFingerprintSuccess(object sender, bool? e)
        {
            EnableNextButton();
            _isBioAuthSet = true;
            _nextBtn_Click(sender, null);
        }

        private async void ConfirmFingerprint(object sender, bool? e)
        {
            // Passes itself as the middle callback, beside the success and decline handlers that
            // both continue the Next flow.
            await DroidBiometricsUtils.AuthenticateBiometrics(this, OnFingerprintSuccess, ConfirmFingerprint, FingerprintLoginDeclined);
        }

        private void EnableNextButton()
        {
            _nextBtnDisabled = false;
        }

        private void DisableNextButton()
        {
            _nextBtnDisabled = true;
        }

        private void EnableBackButton()
        {
            _backBtnDisabled = false;
        }

        private void DisableBackButton()
        {
            _backBtnDisabled = true;
        }

        /// <summary>
        /// The spinner calls can follow awaits, so the visibility change is posted to the main
        /// thread.
        /// </summary>
        private void StartSpinner()
        {
            // Show spinner
            ThreadingUtils.ExecuteOnMainThread(() => _progressBarCenter.Visibility = ViewStates.Visible);
        }

        private void StopSpinner()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _progressBarCenter.Visibility = ViewStates.Gone);
        }
    }
}
