/*
 * Shows the calendar as either a portrait or a landscape child fragment inside calendarContent and
 * swaps between them. Each child is created lazily on first use and then reused, and its
 * screen-reader switch event is subscribed at creation. The layout is chosen from the device
 * orientation, whether this tab is visible, and the screen-reader toggle. Resume and stop set an
 * active flag that gates swaps on configuration changes. Every swap also tells a parent
 * CalendarFragment to update.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar
{
    using Configuration = Android.Content.Res.Configuration;
    public class CalendarOverviewFragment : AulaBaseFragment
    {
        CalendarLandscapeFragment _landscapeFragment;
        CalendarPortraitFragment _portraitFragment;
        bool _isLandscape;

        public bool ForceNewLoad = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The first reading uses this fragment's own resources and ignores tab visibility.
            // Later readings in OnConfigurationChanged also require the tab to be visible.
            _isLandscape = Resources?.Configuration?.Orientation == Orientation.Landscape;

            // Touching the property creates the portrait child early and wires its switch-view
            // handler before any view is shown.
            _ = PortraitFragment;

            // CalendarMainViewModel is already set by its property initializer, so it is non-null
            // here.
            CalendarMainViewModel.SubscribeFilterProfileBar();
        }

        private CalendarLandscapeFragment LandscapeFragment
        {
            get
            {
                if (_landscapeFragment != null)
                {
                    return _landscapeFragment;
                }

                _landscapeFragment = CalendarLandscapeFragment.NewInstance();
                _landscapeFragment.OnScreenReaderSwitchViewButtonClickedAction += OnScreenReaderSwitchViewButtonClicked;
                return _landscapeFragment;
            }
        }

        private CalendarPortraitFragment PortraitFragment
        {
            get
            {
                if (_portraitFragment != null)
                {
                    return _portraitFragment;
                }

                _portraitFragment = CalendarPortraitFragment.NewInstance();
                _portraitFragment.OnScreenReaderSwitchViewButtonClickedAction += OnScreenReaderSwitchViewButtonClicked;
                return _portraitFragment;
            }
        }

        bool _isActive = true;
        
        public override void OnResume()
        {
            base.OnResume();
            _isActive = true;
            HandleViewOrientation();
        }

        public override void OnStop()
        {
            _isActive = false;
            base.OnStop();
        }

        public bool IsCurrentTabVisible = true;

        /// <summary>
        /// Reuses the configuration-change path with a null config. That method reads the
        /// orientation from the activity's resources and never uses its argument.
        /// </summary>
        public void OnPageSelected()
        {
            OnConfigurationChanged(null);
        }

        protected override string MainModuleType => "calendar";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_calendar_overview, container, false);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            // Landscape is chosen only when the device is landscape and this tab is visible. A
            // hidden tab falls back to portrait.
            _isLandscape = Activity?.Resources?.Configuration?.Orientation == Orientation.Landscape && IsCurrentTabVisible;

            // While stopped or hidden only the flag is updated; the child swap waits for OnResume
            // or the next visible change.
            if (_isActive && IsCurrentTabVisible)
            {
                HandleViewOrientation();
            }
        }

        /// <summary>
        /// Reports portrait until a child has been chosen by HandleViewOrientation.
        /// </summary>
        public bool IsPortraitOverviewFragment => _viewFragment == null || _viewFragment.IsPortraitOverview;

        Interface.ICalendarOverviewFragment _viewFragment;
        
        private void HandleViewOrientation()
        {
            // The cast gives both branches a common type for the ternary; both children are used
            // through the shared interface.
            _viewFragment = !_isLandscape ? (Interface.ICalendarOverviewFragment)PortraitFragment : LandscapeFragment;

            ChildFragmentManager.BeginTransaction()
                .Replace(Resource.Id.calendarContent, (Fragment)_viewFragment)
                .Commit();

            if (ParentFragment is CalendarFragment calendarFragment)
            {
                calendarFragment.HandleViewOrientation();
            }
        }
        
        public CalendarMainViewModel CalendarMainViewModel { get; private set; } = new CalendarMainViewModel();

        /// <summary>
        /// Flips the layout regardless of the device orientation. The next configuration change or
        /// page selection recomputes it from the device and can undo the flip.
        /// </summary>
        private void OnScreenReaderSwitchViewButtonClicked()
        {
            _isLandscape = !_isLandscape;
            HandleViewOrientation();
            ForceNewLoad = true;
        }

        /// <summary>
        /// The arguments bundle is empty; no state is passed to the fragment.
        /// </summary>
        public static CalendarOverviewFragment NewInstance()
        {
            var fragment = new CalendarOverviewFragment();
            var bundle = new Bundle();

            fragment.Arguments = bundle;

            return fragment;
        }
    }
}
