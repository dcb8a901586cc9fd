using System;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Calendar.Event.Landspace;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Interface;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Landscape week view of the calendar tab: pages weeks through the landscape pager adapter,
    /// driven by the landscape page view model of the parent overview's CalendarMainViewModel.
    /// </summary>
    public class CalendarLandscapeFragment : AulaBaseFragment, ICalendarOverviewFragment
    {
        private ViewPager _vpWeeks;
        private CalendarLandscapeViewPagerAdapter _adapter;

        public static CalendarLandscapeFragment NewInstance() => new CalendarLandscapeFragment();

        public bool IsPortraitOverview => false;

        public Action OnScreenReaderSwitchViewButtonClickedAction { get; set; }

        protected override string MainModuleType => "calendar";

        private CalendarMainViewModel CalendarMainViewModel => ((CalendarOverviewFragment)ParentFragment)?.CalendarMainViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_calendar_landscape_pager, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _vpWeeks = (ViewPager)view;

            // Week pages are children of this fragment, so each page reaches the overview (and its
            // CalendarMainViewModel) as ParentFragment.ParentFragment.
            _adapter = new CalendarLandscapeViewPagerAdapter(ChildFragmentManager, CalendarMainViewModel.LandscapeVM);
            _vpWeeks.Adapter = _adapter;
            _vpWeeks.SetCurrentItem(_adapter.GetStartPage(), false);
            // The adapter steps weeks relative to the page last reported as visible.
            _vpWeeks.PageSelected += (sender, e) => _adapter.GetCurrentFragment(e.Position);
        }
    }
}
