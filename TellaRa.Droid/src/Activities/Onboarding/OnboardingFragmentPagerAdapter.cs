/*
 * Builds the onboarding pager's pages, one fragment per entry in the view model's step list, with
 * the fragment type chosen by the step's kind. Count follows Steps.Count, and each GetItem call
 * creates a new fragment instance. That instance is also stored in CurrentFragment, which the
 * activity reads when saving notification settings.
 */
using AndroidX.Fragment.App;
using TellaRa.Enums.Onboarding;
using TellaRa.Droid.CustomViews.CustomViewPager;
using Android.Content;
using Android.Views;
using Android.Text;
using Android.App;
using Android.Text.Method;
using TellaRa.Exceptions;
using TellaRa.ViewModels.Onboarding;
using TellaRa.Droid.Activities.Onboarding.AppOnboarding;
using TellaRa.Droid.Activities.Onboarding.Consent;
using TellaRa.Droid.Activities.Onboarding.AdditionalMasterData;
using TellaRa.Droid.Activities.Onboarding.MasterData;
using TellaRa.Droid.Activities.Onboarding.Policy;
using TellaRa.Droid.Activities.UserProfile.NotificationSettings;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace TellaRa.Droid.Activities.Onboarding
{
    [Activity(Label = "OnboardingFragmentPagerAdapter",
            Exported = false)]
    public class OnboardingFragmentPagerAdapter : FragmentStatePagerAdapter
    {
        private OnboardingViewModel _onboardingViewModel;
        /// <summary>
        /// Holds whichever fragment GetItem built last. GetItem runs when the pager instantiates a
        /// page, so this need not be the page on screen.
        /// </summary>
        public Fragment CurrentFragment;
        private Activity _parent;

        public OnboardingFragmentPagerAdapter(FragmentManager fm, OnboardingViewModel onboardingViewModel, Activity parent) : base(fm)
        {
            _onboardingViewModel = onboardingViewModel;
            _parent = parent;
        }

        public override int Count => _onboardingViewModel.OnboardingSteps.Steps.Count;


        /// <summary>
        /// Most fragments share the activity's view model. The notification settings fragment is
        /// created only with its onboarding flag, and two fragments also receive the parent
        /// activity.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            switch (_onboardingViewModel.OnboardingSteps.Steps[position])
            {
                case OnboardingStep.AppOnboarding:
                    CurrentFragment = new AppOnboardingFragment(_onboardingViewModel);
                    return CurrentFragment;
                case OnboardingStep.PolicyAcceptance:
                    CurrentFragment = new PolicyFragment(_onboardingViewModel, false);
                    return CurrentFragment;
                case OnboardingStep.MasterData:
                    CurrentFragment = new MasterDataFragment(_onboardingViewModel, true);
                    return CurrentFragment;
                case OnboardingStep.Consents:
                    CurrentFragment = new OnboardingConsentFragment(_onboardingViewModel, _parent);
                    return CurrentFragment;
                case OnboardingStep.AdditionalMasterData:
                    CurrentFragment = new OnboardingAdditionalMasterDataFragment(_onboardingViewModel, _parent);
                    return CurrentFragment;
                case OnboardingStep.NotificationSettings:
                    CurrentFragment = new NotificationSettingsEditFragment(isOnboarding: true);

                    return CurrentFragment;
                default:
                    // A step kind without a case gives the pager no fragment.
                    return null;
            }
        }
    }
}
