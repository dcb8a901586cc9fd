/*
 * Shows the onboarding consent step as a list backed by a ConsentListAdapter over the shared
 * consent view model. Each time the view is created, it switches ConsentVM into edit mode and then
 * builds the adapter with the parent activity.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.UserProfile.Consents;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Droid.Activities.Onboarding.Consent
{
	public class OnboardingConsentFragment : Fragment
	{

		OnboardingViewModel _onboardingViewModel;
		Android.App.Activity _parent;

		ListView _consentListView;
		ConsentListAdapter _consentAdapter;

		public OnboardingConsentFragment(OnboardingViewModel onboardingViewModel, Android.App.Activity parent) 
		{
			_onboardingViewModel = onboardingViewModel;
			_parent = parent;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var v = inflater.Inflate(Resource.Layout.onboarding_consent, container, false);
			// Set before the adapter is built, so anything the adapter reads while it is
			// constructed already sees edit mode.
			_onboardingViewModel.ConsentVM.EditMode = true;
			_consentListView = v.FindViewById<ListView>(Resource.Id.onboardingConsentListView);
			_consentAdapter = new ConsentListAdapter(_onboardingViewModel.ConsentVM, _parent, true);
			_consentListView.Adapter = _consentAdapter;

			// Focus goes to the list itself once it has its adapter.
			_consentListView.RequestFocus();

			return v;
		}
	}
}
