/*
 * Builds the onboarding step that shows additional master data. It inflates its layout, fills a
 * fixed title and description from AdditionalMasterDataViewModel, and adds one
 * AdditionalMasterDataInstitutionProfileView for each institution profile entry held by the shared
 * onboarding view model. The entries are read when the view is created, so the list shows the view
 * model's state at that moment.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.AdditionalMasterData;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Droid.Activities.Onboarding.AdditionalMasterData
{
	public class OnboardingAdditionalMasterDataFragment : Fragment
	{
		OnboardingViewModel _onboardingViewModel;
		Android.App.Activity _parent;

        TextView _amdTitle;
        TextView _amdContent;
		LinearLayout _amdLinearList;

        /// <summary>
        /// Reads through to the shared view model on every access instead of keeping a copy, so it
        /// depends on _onboardingViewModel having been set by the constructor.
        /// </summary>
        List<InstitutionProfileAdditionalMasterDataViewModel> instProfileData
        {
            get
            {
                return _onboardingViewModel.AdditionalMasterDataVM.AdditionalMasterData;
            }
        }

		public OnboardingAdditionalMasterDataFragment(OnboardingViewModel onboardingViewModel, Android.App.Activity parent)
		{
			_onboardingViewModel = onboardingViewModel;
			_parent = parent;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var v = inflater.Inflate(Resource.Layout.onboarding_additional_master_data, container, false);
			_amdTitle = v.FindViewById<TextView>(Resource.Id.amdOnboardingTitle);
			_amdContent = v.FindViewById<TextView>(Resource.Id.amdOnboardingContent);
			_amdLinearList = v.FindViewById<LinearLayout>(Resource.Id.onboardingAmdLinearList);
			// Set in code so the profile views added below stack one under another.
			_amdLinearList.Orientation = Orientation.Vertical;

			_amdTitle.Text = AdditionalMasterDataViewModel.TEXT_ONBOARDING_TITLE;
            _amdContent.Text = AdditionalMasterDataViewModel.TEXT_ONBOARDING_DESCRIPTION;
            // An empty list leaves only the title and description on screen. Each entry gets its
            // own view, which receives the list as its parent and the shared
            // AdditionalMasterDataVM.
            foreach(var i in instProfileData) {
                _amdLinearList.AddView(new AdditionalMasterDataInstitutionProfileView(Context, i, _amdLinearList, true, _onboardingViewModel.AdditionalMasterDataVM));

            } 

			return v;
		}
	}
}
