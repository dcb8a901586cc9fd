/*
 * Shows the presence staff area as swipeable tabs, one tab per display item from
 * ComeGoStaffOverviewViewModel. OnCreate builds the view model and subscribes to activity-list
 * edit-mode messages. OnViewCreated connects the top tab bar to a view pager and its adapter, then
 * LoadTabBarItem turns each display item into a tab whose page fragment GenerateFragment builds
 * lazily. Entering edit mode hides the tabs and locks swiping, and leaving it restores both.
 * OnResume hands the tab list to the adapter again, and OnDestroy drops the message subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Droid.Activities.ComeGoStaff.Overview;
using TellaRa.Droid.Activities.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Droid.Activities.ComeGoStaff.WeekOverview;
using TellaRa.Enums.ComeGo;
using TellaRa.Droid.Activities.ComeGoStaff.VacationRegistrationOverview;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.ActivityList
{
    public class ComeGoStaffOverviewFragment : AulaBaseFragment, ViewPager.IOnPageChangeListener
    {
        public ComeGoStaffOverviewViewModel viewModel {get; set; }

        protected override string MainModuleType => "presence";

        AulaTabLayout _tabLayout;
        SwipeDisabledViewPager _viewPager;
        AulaFragmentViewPagerAdapter _viewPagerAdapter;
        List<TabBarItem> _tabBarItems;
        /// <summary>
        /// Zero-based index of the page last selected, written by OnPageSelected; it starts at 0.
        /// </summary>
        int _selectedTabId;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            viewModel = new ComeGoStaffOverviewViewModel();
            // The subscription is keyed on this fragment and removed in OnDestroy. The handler
            // uses _tabLayout and _viewPager, which are assigned only in OnViewCreated.
            ActivityListMessagingCenter.SubscribeActivityListChange(this, OnEditModeChanged);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ActivityListMessagingCenter.Unsubscribe(this);
        }

        /// <summary>
        /// Edit mode changes two things together. The tab strip is taken out of the layout (Gone,
        /// not Invisible) and page swiping is locked, so the user cannot change tab while editing.
        /// </summary>
        void OnEditModeChanged(object sender, ActivityListChangeArgument args)
        {
            if (args.IsInEditMode)
            {
                _tabLayout.Visibility = ViewStates.Gone;
                _viewPager.SwipeLocked = true;
            }
            else
            {
                _tabLayout.Visibility = ViewStates.Visible;
                _viewPager.SwipeLocked = false;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.comego_staff_overview_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitAndSetTopTabBar(view);

            _viewPager = view.FindViewById<SwipeDisabledViewPager>(Resource.Id.comego_staff_overview_view_pager);
            _viewPagerAdapter = new AulaFragmentViewPagerAdapter(ChildFragmentManager);
            // Keeps up to five pages on each side of the current one alive, so moving between tabs
            // does not recreate their fragments.
            _viewPager.OffscreenPageLimit = 5;
            _viewPager.Adapter = _viewPagerAdapter;
            _viewPager.SwipeLocked = false;
            // Links the tab strip to the pager after the adapter is assigned, so tab taps and page
            // swipes stay in step.
            _tabLayout.SetupWithViewPager(_viewPager);
            // Registers this fragment so OnPageSelected can record the current page.
            _viewPager.AddOnPageChangeListener(this);

            LoadTabBarItem();
        }

        void InitAndSetTopTabBar(View view)
        {
            _tabLayout = view.FindViewById<AulaTabLayout>(Resource.Id.top_tab_bar);
            Utils.Utils.SetVisibility(_tabLayout, true);

            // The layout may hold a bottom tab bar. When it is present it is hidden so only the
            // top bar shows, and when it is absent nothing more is needed.
            var mockBottomTabBar = view.FindViewById<LinearLayout>(Resource.Id.bottom_tab_bar);
            if (mockBottomTabBar == null)
            {
                return;
            }

            Utils.Utils.SetVisibility(mockBottomTabBar, false);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            
        }

        public void OnPageScrollStateChanged(int state)
        {
            
        }

        public void OnPageSelected(int position)
        {
            _selectedTabId = position;
        }

        void LoadTabBarItem()
        {
            _tabBarItems = new List<TabBarItem>();
            // Builds one tab per display item, in the view model's order. For example, an item
            // whose Type casts to 2 gets TabId "2".
            foreach (ComeGoStaffOverviewViewModel.ComeGoStaffOverviewDisplayItem item in viewModel.DisplayItems)
            {
                _tabBarItems.Add(new TabBarItem
                {
                    Text = item.Text,
                    TabId = ((int)item.Type).ToString(),
                    Fragment = new System.Lazy<AndroidX.Fragment.App.Fragment>(() =>
                    {
                        return GenerateFragment(item.Type);
                    }),
                    ContentDescription = item.Text.ToLower()
                });
            }

            // Without an attached activity the list is built but not handed to the adapter;
            // OnResume passes it on later.
            if (Activity == null)
            {
                return;
            }

            _viewPagerAdapter.UpdateListTab(_tabBarItems.ToList());
            if (!_tabBarItems.Select(x => x.TabId).ToList().Contains(_selectedTabId.ToString()))
            {
                var listTabBarItemTags = _tabBarItems.OrderBy(item => item.TabId).Select(x => x.TabId);
                var firstTag = listTabBarItemTags.First();
                int.Parse(firstTag);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Sends the tabs again on every resume. If LoadTabBarItem has not run yet, an empty
            // list is sent instead.
            _viewPagerAdapter.UpdateListTab(_tabBarItems?.ToList() ?? new List<TabBarItem>());
        }

        /// <summary>
        /// Maps a tab type to a new fragment; a type outside the four cases returns null.
        /// </summary>
        Fragment GenerateFragment(ComeGoStaffTabEnum type)
        {
            Fragment fragment = null;
            switch (type)
            {
                case ComeGoStaffTabEnum.ActivityList:
                    fragment = new ActivityListOverviewFragment();
                    break;
                case ComeGoStaffTabEnum.WeekOverview:
                    fragment = new WeekOverviewFragment();
                    break;
                case ComeGoStaffTabEnum.VacationRegistrationOverview:
                    fragment = new VacationRegistrationOverviewFragment();
                    break;
                case ComeGoStaffTabEnum.OpeningHoursAndClosedDays:
                    {
                        // A shared ViewModelUtils setting decides what the opening-hours tab
                        // shows. It is either an institution list to choose from or the overview
                        // page for the institution code the view model supplies.
                        fragment = ViewModelUtils.ShouldAllowUsersToSelectInstitutionInOpeningHoursAndClosedDays ?
                                    new ComeGoOpeningHoursAndClosedDaysInstitutionListFragment() :
                                    new ComeGoOpeningHoursAndClosedDaysOverviewPageFragment(viewModel.GetInstitutionCodeForOpeningHoursAndClosedDays);
                        break;
                    }
            }

            return fragment;
        }

        /// <summary>
        /// Relies on OnViewCreated having set up the pager and its adapter.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
        }
    }
}
