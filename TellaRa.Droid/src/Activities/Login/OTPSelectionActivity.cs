using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using CommonServiceLocator;
using TellaRa.Droid.Activities.Onboarding;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Login;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Droid.Activities.Login
{
    /// <summary>
    /// After sign-in, a guardian who also holds an OTP role chooses how to go on: as guardian (into
    /// onboarding) or as OTP, which the app does not offer. Going back aborts and signs out.
    /// </summary>
    [Activity(Theme = "@style/AulaDarkColorMainAppCompatTheme", Exported = false)]
    public class OTPSelectionActivity : AppCompatActivity
    {
        /// <summary>
        /// The onboarding loaded at sign-in, handed over by the login screen; it cannot travel in
        /// the intent.
        /// </summary>
        public static OnboardingViewModel StaticOnboardingViewModelViewModel;

        private OnboardingViewModel _onboardingViewModel;
        private readonly OTPSelectionViewModel _viewModel = new OTPSelectionViewModel();

        private static ICrossPlatformDialogService DialogService => ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _onboardingViewModel = StaticOnboardingViewModelViewModel;
            StaticOnboardingViewModelViewModel = null;

            SetContentView(Resource.Layout.OTPSelection);

            var guardianButton = FindViewById<Button>(Resource.Id.otpSelectionGuardianBtn);
            guardianButton.Text = OTPSelectionViewModel.GUARDIAN_BUTTON_TITLE;
            guardianButton.Click += ContinueAsGuardian;

            var otpButton = FindViewById<Button>(Resource.Id.otpSelectionOtpBtn);
            otpButton.Text = OTPSelectionViewModel.OTP_BUTTON_TITLE;
            otpButton.Click += async (s, e) => await DialogService.Show(null, OTPSelectionViewModel.OTP_DISABLED_TEXT);

            var backButton = FindViewById<ImageView>(Resource.Id.otpSelectionBackBtn);
            backButton.ContentDescription = OTPSelectionViewModel.ACCESS_BACK_BTN;
            backButton.Click += (s, e) => OnBackPressed();
        }

        private void ContinueAsGuardian(object sender, EventArgs e)
        {
            OnboardingActivity.StaticOnboardingViewModel = _onboardingViewModel;
            StartActivity(new Intent(this, typeof(OnboardingActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        /// <summary>
        /// Leaving the choice aborts the sign-in, once the user has confirmed it.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (!await DialogService.Show(_viewModel.AbortOnboardingConfirmBox()))
                return;

            await ProfileManager.Instance.Logout(false, true);
            StartActivity(new Intent(this, typeof(LoginActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }
    }
}
