/*
 * Shows the presence module's staff screen. It inflates a container layout and puts one
 * ComeGoStaffOverviewFragment into it as a child fragment. That child is created once, in
 * OnCreate, and kept, so the pin-screen callback can ask the same instance to refresh its pager.
 * Delegate access is always marked for resigning.
 */
using System;
using Android.OS;
using Android.Views;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Interface;
using TellaRa.Plugins.LifeCycleInterceptor;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.ActivityList
{
	public class ComeGoEmployeeFragment : AulaBaseFragment, ICameBackFromPinScreenFragment, IResignDelegateAccess
	{
        ComeGoStaffOverviewFragment _overviewFragment;

        protected override string MainModuleType => "presence";

        public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
            _overviewFragment = new ComeGoStaffOverviewFragment();
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.activity_list_fragment, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
            // Replace rather than Add, so a recreated view holds the one stored overview instance
            // and does not stack a second child in the container.
            ChildFragmentManager.BeginTransaction().Replace(Resource.Id.activity_list_container, _overviewFragment).Commit();
        }

        public void OnCameBackFromPinScreenFragment()
        {
            // Forwards to the child, which tells its pager adapter to rebuild the pages.
            _overviewFragment.NotifyDataSetChanged();
        }

		public bool ShouldResignDelegateAccess => true;
	}
}
