/*
 * Hosts the come-and-go module as a row of tabs over a ViewPager, plus a notification area with a
 * badge. OnViewCreated wires the views and builds one lazily created tab item per possible tab
 * type. SetupTabBar then loads the configuration on a background task under a one-slot semaphore;
 * back on the main thread, LoadTabBarItem picks the configured tabs, followed by UpdateBadge and
 * DisplayNotifications. Each DisplayNotifications run replaces NotificationComeGoViewModel, which
 * the click and delete handlers read. OnPageSelected records the chosen tab's id so a reload can
 * reselect it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.ComeGo.AbsenceTab;
using TellaRa.Droid.Activities.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;
using TellaRa.Droid.Activities.ComeGo.TimesTab;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Enums.ComeGo;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.Notification.Api;
using TellaRa.Services.Singleton;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using Google.Android.Material.Tabs;
using I18NPortable;

namespace TellaRa.Droid.Activities.ComeGo.Overview
{
    public class ComeGoOverviewFragment : AulaBaseFragment, ViewPager.IOnPageChangeListener, IAulaNotificationHandler
    {
        private ComeGoOverviewViewModel _viewModel;

        private AulaTabLayout _tabLayout;
        private ViewPager _viewPager;
        private AulaFragmentViewPagerAdapter _viewPagerAdapter;
        /// <summary>
        /// It has one slot, so overlapping SetupTabBar runs load the configuration one at a time.
        /// </summary>
        private readonly SemaphoreSlim _loadTabBarSemaphore = new SemaphoreSlim(1);

        private List<TabBarItem> _tabBarItems;
        /// <summary>
        /// Built once in OnViewCreated with one item per possible tab. _tabBarItems is the
        /// configured subset taken from it, in pager order.
        /// </summary>
        private List<TabBarItem> _originalTabBarItems;
        private TextView _comegoNotSupportedLabel;

        /// <summary>
        /// Currently selected Tab id and its index
        /// </summary>
        private int _selectedTabId;
        
        private RecyclerView _notificationListRecyclerView;
        private TextView _tvSeeAll;
        private TextView _tvNotificationTitle;
        private LinearLayout _allNotificationContainer;
        private LinearLayout _below3NotificationListContainer;

        private ViewPager _vpCalendar;
        private TabLayout _tlCalendar;
        private CalendarNotificationAdapter _topNotificationListAdapter;
        private ComeGoFragment _comeGoFragment;
        public NotificationComeGoListViewModel NotificationComeGoViewModel;
        private NotificationBadgeLayout _notificationBadgeLayout;
        /// <summary>
        /// OnViewCreated compares this with FirstModuleConfiguredToShow to decide whether the tabs
        /// are set up at once.
        /// </summary>
        protected override string MainModuleType => "presence";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = new ComeGoOverviewViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.comego_overview_page_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _tabLayout = view.FindViewById<AulaTabLayout>(Resource.Id.comego_tab_layout);
            _comegoNotSupportedLabel = view.FindViewById<TextView>(Resource.Id.comeg_not_supported_labele);

            _tabLayout.TabMode = TabLayout.ModeScrollable;

            _viewPager = view.FindViewById<ViewPager>(Resource.Id.comego_view_pager);
            _viewPagerAdapter = new AulaFragmentViewPagerAdapter(ChildFragmentManager);
            _viewPager.OffscreenPageLimit = 1;
            _viewPager.Adapter = _viewPagerAdapter;
            _tabLayout.SetupWithViewPager(_viewPager);

            // An empty instance, so the handlers have a view model before DisplayNotifications
            // replaces it.
            NotificationComeGoViewModel = new NotificationComeGoListViewModel();
            _allNotificationContainer = view.FindViewById<LinearLayout>(Resource.Id.view_notification_all_notification_container);
            _notificationListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.view_notification_notification_list);
            _below3NotificationListContainer = view.FindViewById<LinearLayout>(Resource.Id.view_notification_below_3_notification_list_container);
            _tvNotificationTitle = view.FindViewById<TextView>(Resource.Id.tv_notification_header_title);
            _tvSeeAll = view.FindViewById<TextView>(Resource.Id.text_view_see_all);

            _tvNotificationTitle.Text = NotificationComeGoListViewModel.NOTIFICATION_TITLE_TEXT;
            _tvSeeAll.Text = "SEE_ALL_BUTTON_TEXT".Translate();
            _tvSeeAll.ContentDescription = ComeGoOverviewViewModel.AccessSeeAllButton;

            _vpCalendar = view.FindViewById<ViewPager>(Resource.Id.calendar_notification_viewpager_calendar);
            _tlCalendar = view.FindViewById<TabLayout>(Resource.Id.notification_tablayout_calendar);
            _notificationBadgeLayout = view.FindViewById<NotificationBadgeLayout>(Resource.Id.view_notification_notification_badge_layout);
            InitNotificationRecyclerView();
            // This must run before SetupTabBar, because LoadTabBarItem looks up every configured
            // tab in _originalTabBarItems with First, which throws when an item is missing.
            GenerateOriginalAulaTabBarItem();

            _viewPager.AddOnPageChangeListener(this);
            FilterProfileBarMessagingCenter.Subscribe(this, OnFilterInstitutionProfileBarChanged);
            
            // When another module is shown first, setup waits for OnMainModuleResume instead.
            if (ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow == MainModuleType)
            {
                SetupTabBar();
            }
        }

        private void InitNotificationRecyclerView()
        {
            _notificationListRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Activity));
            _topNotificationListAdapter = new CalendarNotificationAdapter();
            _topNotificationListAdapter.EnableNoItemCell = false;
            _notificationListRecyclerView.SetAdapter(_topNotificationListAdapter);
            _topNotificationListAdapter.ItemClick += OnTopNotificationItemClick;
        }

        private void UpdateLayoutNotification()
        {
            _notificationBadgeLayout.SetBadgeValue(NotificationComeGoViewModel.AbsenceTabAlertCount);
        }

        public async void LoadAppNotificationsOnStart()
        {
            await DisplayNotifications();
        }

        private async Task DisplayNotifications()
        {
            // Leaves the notification area as it is when the view model disallows notifications.
            if (!_viewModel.AllowNotificationToBeShown) return;

            var filter = new NotificationTableViewFilter();
            NotificationComeGoViewModel = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(filter);
            // After the await, this stops when CheckIfShouldContinue returns false, so the views
            // below are not touched.
            if (ServiceOperationUtils.CheckIfShouldContinue(this) == false) return;

            // Example: an AbsenceTabAlertCount of 2 lists the first two Alert items inline. A
            // count of 5 hides the inline list and shows the container that opens the
            // all-notifications activity. A count of 0, or a null model, hides both.
            if (NotificationComeGoViewModel != null && NotificationComeGoViewModel.AbsenceTabAlertCount > 0)
            {
                if (NotificationComeGoViewModel.AbsenceTabAlertCount <= 2)
                {
                    _below3NotificationListContainer.Visibility = ViewStates.Visible;
                    _allNotificationContainer.Visibility = ViewStates.Gone;

                    var top3NotificationCalendar = NotificationComeGoViewModel.NotificationComeGoViewModels
                        .Where(x => x.NotificationType == NotificationType.Alert)
                        .Take(2).ToList();

                    _topNotificationListAdapter.UpdateData(top3NotificationCalendar);
                }
                else
                {
                    _allNotificationContainer.Visibility = ViewStates.Visible;
                    _below3NotificationListContainer.Visibility = ViewStates.Gone;

                    // Removing before adding keeps exactly one subscription however often this
                    // branch runs; removing a handler that isn't attached does nothing.
                    _allNotificationContainer.Click -= OnTopNotificationContainerClick;
                    _allNotificationContainer.Click += OnTopNotificationContainerClick;
                }
            }

            else
            {
                _below3NotificationListContainer.Visibility = ViewStates.Gone;
                _allNotificationContainer.Visibility = ViewStates.Gone;
                // The null check above does not guard this branch, so a null
                // NotificationComeGoViewModel stops here.
                if (NotificationComeGoViewModel == null) return;
                // With no alerts, the inline adapter still receives AllAlertNotifications even
                // though its container stays hidden.
                _topNotificationListAdapter.UpdateData(NotificationComeGoViewModel.AllAlertNotifications);
            }

            // The badge is set on the main thread with the absence alert count from the model just
            // loaded.
            ThreadingUtils.ExecuteOnMainThread(UpdateLayoutNotification);
        }

        private void OnTopNotificationContainerClick(object sender, EventArgs e)
        {
            Intent allNotificationIntent = ComeGoAllNotificationActivity.NewIntent(Context);
            StartActivity(allNotificationIntent);
        }

        /// <summary>
        /// There are three paths. A notification marked for deletion is deleted, removed from the
        /// inline list, and the badge refreshed. A survey opens its URL and is deleted and removed
        /// in the callback. Any other opens its target view and is deleted, with a badge refresh,
        /// only when IsGoToEventAndDeleteNotification is set. Items that aren't
        /// NotificationCalendarViewModel are ignored.
        /// </summary>
        private async void OnTopNotificationItemClick(BaseNotificationViewModel item)
        {
            var notification = item as NotificationCalendarViewModel;
            if (notification != null)
            {
                if (notification.ShouldDeleteNotification)
                {
                    await NotificationComeGoViewModel.DeleteNotificationsFromNotificationList(notification);
                    if (ServiceOperationUtils.CheckIfShouldContinue(this) == false) return;

                    _topNotificationListAdapter?.RemoveItem(notification);
                    await UpdateBadge();
                }
                else
                {
                    if (notification.IsSurvey)
                    {
                        notification.RedirectToUrl(async () =>
                        {
                            await NotificationComeGoViewModel.DeleteNotificationsFromNotificationList(notification);
                            if (ServiceOperationUtils.CheckIfShouldContinue(this) == false) return;

                            _topNotificationListAdapter?.RemoveItem(notification);
                        });
                    }
                    else
                    {
                        CalendarNotificationRedirectionHelper.RedirectToView(Context, notification, null);
                        if (notification.IsGoToEventAndDeleteNotification)
                        {
                            await NotificationComeGoViewModel.DeleteNotificationsFromNotificationList(notification);
                            await UpdateBadge();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// TabId is the tab type's enum value as a string; LoadTabBarItem, OnPageSelected and
        /// UpdateBadge parse or compare it. Lazy defers GenerateFragment until Value is first read.
        /// Because this list is built once, a tab keeps the same fragment across reloads.
        /// </summary>
        private void GenerateOriginalAulaTabBarItem()
        {
            _originalTabBarItems = new List<TabBarItem>();
            _originalTabBarItems.AddRange(_viewModel.OriginalDisplayItems.Select(x =>
            {
                return new TabBarItem()
                {
                    Text = x.Text,
                    TabId = ((int)x.Type).ToString(),
                    Fragment = new Lazy<AndroidX.Fragment.App.Fragment>(() => GenerateFragment(x.Type)),
                    ContentDescription = x.Text.ToLower()
                };
            }));
        }

        /// <summary>
        /// Reloads the configuration and tabs each time this module becomes the main one again.
        /// </summary>
        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            SetupTabBar();
        }

        private void SetupTabBar()
        {
            // The configuration load runs off the main thread. ContinueWith without options runs
            // after the load whether it finished or threw, then moves to the main thread for the
            // view work.
            Task.Run(async () =>
            {
                await _loadTabBarSemaphore.WaitAsync();
                // Takes the fragment on the current page so its progress bar runs during the load.
                // On the first load the adapter is empty, so no bar is shown.
                var currentFragment = _viewPagerAdapter.Count > 0 ? _viewPagerAdapter?.GetItem(_viewPager?.CurrentItem ?? 0) : null;
                try
                {
                    (currentFragment as IProgressBar)?.StartProgressBar();
                    await _viewModel.LoadConfiguration();
                }
                finally
                {
                    // The semaphore is released before the continuation starts, so LoadTabBarItem
                    // itself runs outside it.
                    _loadTabBarSemaphore.Release();
                    (currentFragment as IProgressBar)?.StopProgressBar();
                }
            }).ContinueWith((t) =>
            {
                ThreadingUtils.ExecuteOnMainThread(async () =>
                {
                    // Tabs come first, because UpdateBadge walks _tabBarItems and their tabs;
                    // notifications follow.
                    LoadTabBarItem();
                    await UpdateBadge();
                    await DisplayNotifications();
                });
            });
        }

        private void LoadTabBarItem()
        {
            _tabBarItems = new List<TabBarItem>();
            // With no configured tabs, the tabs and pager are hidden and the not-supported text is
            // shown instead.
            if (!_viewModel.DisplayItems.Any())
            {
                _tabLayout.Visibility = ViewStates.Gone;
                _viewPager.Visibility = ViewStates.Gone;

                _comegoNotSupportedLabel.Visibility = ViewStates.Visible;
                _comegoNotSupportedLabel.Text = ComeGoOverviewViewModel.COME_GO_NOT_SUPPORTED_TEXT;
                return;
            }

            _tabLayout.Visibility = ViewStates.Visible;
            _viewPager.Visibility = ViewStates.Visible;

            _comegoNotSupportedLabel.Visibility = ViewStates.Gone;

            // Tabs follow the order of DisplayItems. First throws if a configured type has no
            // prebuilt item.
            foreach (var item in _viewModel.DisplayItems)
            {
                _tabBarItems.Add(_originalTabBarItems.First(x => x.TabId == ((int)item.Type).ToString()));
            }

            // Without an attached activity, the pager and tab views are left unchanged.
            if (Activity == null)
            {
                _loadTabBarSemaphore.Release();
                return;
            }

            _viewPagerAdapter.UpdateListTab(_tabBarItems.ToList());

            // Each tab gets a custom view that can carry a badge, which UpdateBadge fills later.
            for (int i = 0; i < _tabBarItems.Count; i++)
            {
                var tab = _tabLayout.GetTabAt(i);
                TabBarNotificationUtils.SetCustomViewWithBadgeForTopTabItem(Context, tab);
            }
            
            // Keeps the previously selected tab if it is still configured; otherwise it falls back
            // to the lowest TabId by string order. Example: ids "0", "2" and "3" with
            // _selectedTabId 1 select 0. String order puts "10" before "2".
            var newSelectedItem = _tabBarItems
                .Select(x => x.TabId)
                .ToList()
                .Contains(_selectedTabId.ToString())
                    ?  _selectedTabId
                    : int.Parse(_tabBarItems
                    .OrderBy(item => item.TabId)
                    .Select(x => x.TabId)
                    .First());
            
            // The tab id is mapped to its page position before it is passed to the pager.
            _viewPager.SetCurrentItem(_tabBarItems.FindIndex(x => x.TabId == newSelectedItem.ToString()), true);
        }

    /// <summary>
    /// Maps a tab type to a new fragment. A type not handled in the switch yields null.
    /// </summary>
    private AndroidX.Fragment.App.Fragment GenerateFragment(ComeGoTabEnum type)
    {
       AndroidX.Fragment.App.Fragment comeGoFragment = null;
       switch (type)
       {
          case ComeGoTabEnum.DailyOverview:
             comeGoFragment = new ComeGoDailyOverviewTabFragment();
             break;
          case ComeGoTabEnum.TimeTab:
             comeGoFragment = new ComeGoTimesTabFragment();
             break;
          case ComeGoTabEnum.AbsenceTab:
             comeGoFragment = new AbsenceTabFragment();
             break;
          case ComeGoTabEnum.PickupResponsible:
             comeGoFragment = new ComeGoPickupFragment();
             break;
          case ComeGoTabEnum.OpeningHoursAndClosedDays:
             // When institution choice isn't allowed, the overview opens directly for the
             // institution code from the view model; otherwise a list of institutions is shown.
             if (!ViewModelUtils.ShouldAllowUsersToSelectInstitutionInOpeningHoursAndClosedDays)
             {
                comeGoFragment = new ComeGoOpeningHoursAndClosedDaysOverviewPageFragment(_viewModel.GetInstitutionCodeForOpeningHoursAndClosedDays);
             }
             else
             {
                comeGoFragment = new ComeGoOpeningHoursAndClosedDaysInstitutionListFragment();
             }
                    
             break;
       }

       return comeGoFragment;
    }

    public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

    /// <summary>
    /// Stores the tab id, not the position, so a reload with a different set of tabs can find the
    /// same tab. Example: with pages DailyOverview and AbsenceTab, position 1 stores the AbsenceTab
    /// value.
    /// </summary>
    public void OnPageSelected(int position)
    { 
       _selectedTabId = int.Parse(_tabBarItems[position].TabId);
    }

        public void NotifyDataSetChanged()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// A change to the filtered institution profiles reloads the configuration and tabs.
        /// </summary>
        private void OnFilterInstitutionProfileBarChanged(object sender)
        {
            SetupTabBar();
        }

        public async Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            // Ignores Unknown notifications and any update while GroupManager reports that the
            // user is not in the group dashboard.
            if (notificationType == NotificationType.Unknown || !GroupManager.Instance.IsInGroupDashboard) return;
            await UpdateBadge();
            if (ServiceOperationUtils.CheckIfShouldContinue(this) == false) return;

            ThreadingUtils.ExecuteOnMainThread(Activity, async () =>
            {
                await DisplayNotifications();
                // After the refresh, a visible inline list receives every alert notification, and
                // the badge takes AbsenceTabBadgeCount.
                if (_below3NotificationListContainer.Visibility == ViewStates.Visible)
                    _topNotificationListAdapter.UpdateData(NotificationComeGoViewModel.AllAlertNotifications);
                _notificationBadgeLayout.SetBadgeValue(NotificationComeGoViewModel.AbsenceTabBadgeCount);
            }, null);
        }

        public async void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            // Skips the work when the fragment isn't visible or the type is Unknown. The tab badge
            // is refreshed only for the Presence area.
            if (IsVisible == false || arg.NotificationType == NotificationType.Unknown) return;

            if (arg.NotificationArea == NotificationArea.Presence)
            {
                await UpdateBadge();
            }

            // Only the first id in the arguments is matched, and only the first list item with
            // that id is removed from the local list.
            var notification = NotificationComeGoViewModel.NotificationComeGoViewModels.FirstOrDefault(x =>
                arg.NotificationIds?.Any() == true && x.NotificationId == arg.NotificationIds[0].NotificationId);
            if (notification != null)
            {
                NotificationComeGoViewModel.NotificationComeGoViewModels.Remove(notification);
            }

            // In inline mode the remaining list is shown; in container mode the remaining count
            // goes on the badge layout.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_below3NotificationListContainer.Visibility == ViewStates.Visible)
                {
                    _topNotificationListAdapter.UpdateData(NotificationComeGoViewModel.NotificationComeGoViewModels);
                }
                else if (_allNotificationContainer.Visibility == ViewStates.Visible)
                {
                    _notificationBadgeLayout.SetBadgeValue(NotificationComeGoViewModel.NotificationComeGoViewModels.Count);
                }
            });
        }
        
        /// <summary>
        /// Loads a fresh model with a null filter and sets its badge string only on the AbsenceTab
        /// tab; other tabs keep their badges.
        /// </summary>
        private async Task UpdateBadge()
        {
            var notificationModel = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(null);

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (ServiceOperationUtils.CheckIfShouldContinue(this) == false || notificationModel == null) return;
                for (int i = 0; i < _tabBarItems.Count; i++)
                {
                    var tab = _tabLayout.GetTabAt(i);
                    if (int.Parse(_tabBarItems[i].TabId) == (int)ComeGoTabEnum.AbsenceTab)
                    {
                        TabBarNotificationUtils.SetBadge(tab, notificationModel.AbsenceTabBadgeString);
                    }
                }
            });
        }
        
    }

    
}
