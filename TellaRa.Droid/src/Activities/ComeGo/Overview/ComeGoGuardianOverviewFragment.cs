/*
 * Hosts the guardian's come/go overview: a top TabLayout bound to a ViewPager whose tabs are built
 * from the view model's DisplayItems, with a notification strip above them. SetupTabBar is the one
 * path that rebuilds the tabs. It loads configuration on a background task behind a one-slot
 * semaphore, then on the main thread it builds the tabs, refreshes the tab badge and reloads
 * notifications. It runs when the view is created while presence is the first configured module,
 * on main-module resume and on each profile-bar filter change. Notifications are shown either as
 * an inline list of up to two alerts or as a see-all container when there are more. Deletions and
 * app notification updates refresh the badges and the shown list.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Enums.ComeGo;
using TellaRa.Enums.Notifications;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using CommonServiceLocator;
using Google.Android.Material.Tabs;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static TellaRa.Droid.CustomViews.CustomViewPager.AulaTabLayout;
using static TellaRa.Utils.MessagingCenter.NotificationMessagingCenter;

namespace TellaRa.Droid.Activities.ComeGo.Overview
{
    public class ComeGoGuardianOverviewFragment : AulaBaseFragment, ViewPager.IOnPageChangeListener, IAulaNotificationHandler
    {
        private LinearLayout _tabLayoutContainer;
        private TabLayout _tabLayout;
        private ViewPager _viewPager;
        private AulaFragmentViewPagerAdapter _viewPagerAdapter;
        private List<TabBarItem> _tabBarItems;
        private TextView _comegoNotSupportedLabel;
        /// <summary>
        /// Last page position reported by OnPageSelected. LoadTabBarItem reuses it after a rebuild
        /// so the user stays on the same tab when it still exists.
        /// </summary>
        private int _selectedTabId;
        private RecyclerView _notificationListRecyclerView;
        private TextView _tvSeeAll;
        private TextView _tvNotificationTitle;
        private LinearLayout _allNotificationContainer;
        private LinearLayout _below3NotificationListContainer;
        private CalendarNotificationAdapter _topNotificationListAdapter;
        private ComeGoFragment _comeGoFragment;
        private NotificationBadgeLayout _notificationBadgeLayout;
        private TooltipButton _helpTooltipButton;
        /// <summary>
        /// Replaced as a whole by every DisplayNotifications call; the click and delete handlers
        /// read whichever instance is current.
        /// </summary>
        private NotificationComeGoListViewModel NotificationComeGoViewModel;
        private readonly ComeGoGuardianOverviewViewModel _viewModel = ServiceLocator.Current.GetInstance<ComeGoGuardianOverviewViewModel>();
        /// <summary>
        /// One slot, so overlapping SetupTabBar calls, for example a resume and a filter message
        /// together, load configuration one at a time.
        /// </summary>
        private readonly SemaphoreSlim _loadTabBarSemaphore = new SemaphoreSlim(1);

        protected override string MainModuleType => "presence";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.come_go_guardian_overview_fragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitAndSetTopTabBar(view);
            _comegoNotSupportedLabel = view.FindViewById<TextView>(Resource.Id.comego_not_supported_text_view);
            // Scrollable mode lets tab titles keep their full width when the configured tabs do
            // not fit the screen.
            _tabLayout.TabMode = TabLayout.ModeScrollable;
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);

            _viewPagerAdapter = new AulaFragmentViewPagerAdapter(ChildFragmentManager);
            // Keeps one page on each side of the current page alive, so switching between
            // neighbouring tabs does not recreate their fragments.
            _viewPager.OffscreenPageLimit = 1;
            _viewPager.Adapter = _viewPagerAdapter;
            _tabLayout.SetupWithViewPager(_viewPager);
            // Starts as an empty model so handlers that read it before the first fetch completes
            // do not meet null.
            NotificationComeGoViewModel = new NotificationComeGoListViewModel();
            _allNotificationContainer = view.FindViewById<LinearLayout>(Resource.Id.all_notification_container);
            _notificationListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.notification_list_rv);
            _below3NotificationListContainer = view.FindViewById<LinearLayout>(Resource.Id.below_3_notification_list_container);
            _tvNotificationTitle = view.FindViewById<TextView>(Resource.Id.tv_notification_title);
            _tvSeeAll = view.FindViewById<TextView>(Resource.Id.tv_see_all);
            _tvNotificationTitle.Text = NotificationComeGoListViewModel.NOTIFICATION_TITLE_TEXT;
            _tvSeeAll.Text = "SEE_ALL_BUTTON_TEXT".Translate();
            _tvSeeAll.ContentDescription = ComeGoGuardianOverviewViewModel.AccessSeeAllButton;
            _notificationBadgeLayout = view.FindViewById<NotificationBadgeLayout>(Resource.Id.tv_notification_badge);
            _helpTooltipButton = view.FindViewById<TooltipButton>(Resource.Id.helpTooltipButton);
            _helpTooltipButton.Setup(TellaRa.Configuration.AulaInfoUrls.AulaInfoComeGoGuardianOverviewUrl);
            InitNotificationRecyclerView();
            _viewPager.AddOnPageChangeListener(this);
            // Handle firstly show in whole application
            FilterProfileBarMessagingCenter.Subscribe(this, OnFilterInstitutionProfileBarChanged);

            // Handle Init or View is destroyed and recreate after that
            if (ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow == MainModuleType)
            {
                SetupTabBar();
            }
        }

        /// <summary>
        /// Shows the newer top TabLayout container and hides the older AulaTabLayout when the
        /// inflated layout contains one.
        /// </summary>
        private void InitAndSetTopTabBar(View view)
        {
            _tabLayoutContainer = view.FindViewById<LinearLayout>(Resource.Id.tabLayoutContainer);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.topTabLayout);
            _tabLayoutContainer.SetVisibility(true);
            var oldTabLayout = view.FindViewById<AulaTabLayout>(Resource.Id.tabLayout);
            oldTabLayout?.SetVisibility(false);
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
            // When notifications are not allowed, the containers and the badge keep whatever state
            // they already had.
            if (!_viewModel.AllowNotificationToBeShown)
            {
                return;
            }

            var tableViewFilter = new NotificationTableViewFilter();
            // A null fetch result falls back to an empty model, so the code below can always read
            // its counts and lists.
            NotificationComeGoViewModel = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(tableViewFilter) ?? new NotificationComeGoListViewModel();
            // Stops when the fragment can no longer update its views after the await.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            if (NotificationComeGoViewModel != null && NotificationComeGoViewModel.AbsenceTabAlertCount > 0)
            {
                // For example, an alert count of 2 shows the inline list with the first two
                // Alert-type items, while a count of 3 hides it and shows the see-all container
                // instead.
                if (NotificationComeGoViewModel.AbsenceTabAlertCount <= 2)
                {
                    _below3NotificationListContainer.SetVisibility(true);
                    _allNotificationContainer.SetVisibility(false);
                    var notificationResult = NotificationComeGoViewModel.NotificationComeGoViewModels.Where(x => x.NotificationType == NotificationType.Alert).Take(2).ToList();
                    _topNotificationListAdapter.UpdateData(notificationResult);
                }
                else
                {
                    _allNotificationContainer.SetVisibility(true);
                    _below3NotificationListContainer.SetVisibility(false);
                    // Removing before adding keeps exactly one handler attached, however many
                    // times notifications are redisplayed, so a tap opens one activity.
                    _allNotificationContainer.Click -= OnTopNotificationContainerClick;
                    _allNotificationContainer.Click += OnTopNotificationContainerClick;
                }
            }
            else
            {
                _below3NotificationListContainer.SetVisibility(false);
                _allNotificationContainer.SetVisibility(false);
                // This also runs when the fetch returned null, which leaves an empty view model
                // here.
                _topNotificationListAdapter.UpdateData(NotificationComeGoViewModel.AllAlertNotifications);
            }
            // The header badge shows AbsenceTabAlertCount and is set on the main thread.
            ThreadingUtils.ExecuteOnMainThread(UpdateLayoutNotification);
        }

        private void OnTopNotificationContainerClick(object sender, EventArgs e)
        {
            var intent = ComeGoAllNotificationActivity.NewIntent(Context);
            StartActivity(intent);
        }

        /// <summary>
        /// Handles three cases: delete-only notifications are removed at once; surveys open their
        /// URL and are removed afterwards; others redirect to their view and are deleted only if
        /// they are flagged for it.
        /// </summary>
        private async void OnTopNotificationItemClick(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                if (notification.ShouldDeleteNotification)
                {
                    await NotificationComeGoViewModel.DeleteNotificationsFromNotificationList(notification);
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
                    _topNotificationListAdapter?.RemoveItem(notification);
                    await UpdateBadge();
                }
                else
                {
                    if (notification.IsSurvey)
                    {
                        // The deletion runs in the callback passed to RedirectToUrl, so the survey
                        // item stays in the list until that callback runs.
                        notification.RedirectToUrl(async () =>
                        {
                            await NotificationComeGoViewModel.DeleteNotificationsFromNotificationList(notification);
                            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
                            _topNotificationListAdapter?.RemoveItem(notification);
                        });
                    }
                    else
                    {
                        // This path does not remove the item from the adapter; only the stored
                        // notification is deleted and the badge refreshed.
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

        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            SetupTabBar();
        }

        private void SetupTabBar()
        {
            // Task.Run keeps the configuration load off the main thread. The continuation below
            // runs whether or not this task faulted.
            Task.Run(async () =>
            {
                await _loadTabBarSemaphore.WaitAsync();
                // Picks the page that is currently shown so that its progress bar can signal
                // loading; only pages implementing IProgressBar, such as the daily overview tab,
                // react. The Count check avoids asking an empty adapter for a page.
                var currentFragment = _viewPagerAdapter.Count > 0 ? _viewPagerAdapter?.GetItem(_viewPager?.CurrentItem ?? 0) : null;
                try
                {
                    (currentFragment as IProgressBar)?.StartProgressBar();
                    await _viewModel.LoadConfiguration();
                }
                finally
                {
                    // Placed in finally so the semaphore is released and the progress bar hidden
                    // even when LoadConfiguration throws.
                    _loadTabBarSemaphore.Release();
                    (currentFragment as IProgressBar)?.StopProgressBar();
                }
            }).ContinueWith(t => ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                // The tab rebuild, badge refresh and notification reload run in this order on the
                // main thread, after the configuration load has finished.
                LoadTabBarItem();
                await UpdateBadge();
                // reload tab item may lead to create new fragment instance
                // therefor it's required to load notification again after tab item created
                await DisplayNotifications();
            }));
        }

        private void LoadTabBarItem()
        {
            // A fresh list on every rebuild, so tabs from an earlier configuration are not kept.
            _tabBarItems = new List<TabBarItem>();
            // With no configured items, the tab bar and pager are hidden and the not-supported
            // text is shown in their place.
            if (!_viewModel.DisplayItems.Any())
            {
                _tabLayoutContainer.SetVisibility(false);
                _viewPager.SetVisibility(false);
                _comegoNotSupportedLabel.SetVisibility(true);
                _comegoNotSupportedLabel.Text = ComeGoGuardianOverviewViewModel.COME_GO_NOT_SUPPORTED_TEXT;
                return;
            }

            _tabLayoutContainer.SetVisibility(true);
            _viewPager.SetVisibility(true);
            _comegoNotSupportedLabel.SetVisibility(false);
            // TabId is the item's position as a string, and each page fragment is created lazily,
            // only when the adapter first asks for it.
            _tabBarItems.AddRange(_viewModel.DisplayItems.Select((item, index) => new TabBarItem
            {
                Text = item.Text,
                TabId = index.ToString(),
                Fragment = new Lazy<Fragment>(() => GenerateFragment(item.Type)),
                ContentDescription = item.Text.ToLower()
            }));

            // When the fragment is no longer attached, stop before the pager adapter and tab views
            // are touched.
            if (Activity == null)
            {
                _loadTabBarSemaphore.Release();
                return;
            }

            _viewPagerAdapter.UpdateListTab(_tabBarItems.ToList());
            // Gives every top tab the custom view that can carry a badge, which UpdateBadge later
            // fills in.
            for (var i = 0; i < _tabBarItems.Count; i++)
            {
                var tabLayout = _tabLayout.GetTabAt(i);
                TabBarNotificationUtils.SetCustomViewWithBadgeForTopTabItem(Context, tabLayout);
            }
            // With tabs "0", "1" and "2" and a saved position of 2, the pager returns to tab 2. If
            // only "0" and "1" remain, the fallback picks the first TabId after sorting, "0".
            // Because ids are indices from zero, that fallback is always the first tab.
            var positionToMove = _tabBarItems.Select(x => x.TabId).ToList().Contains(_selectedTabId.ToString()) ? _selectedTabId : int.Parse(_tabBarItems.OrderBy(item => item.TabId).Select(x => x.TabId).First());
            _viewPager.SetCurrentItem(positionToMove, true);
        }

        /// <summary>
        /// Returns null for any tab type other than DailyOverview or PlanningPage.
        /// </summary>
        private Fragment GenerateFragment(ComeGoTabEnum type)
        {
            Fragment fragment = null;
            switch (type)
            {
                case ComeGoTabEnum.DailyOverview:
                    fragment = new ComeGoDailyOverviewTabFragment();
                    break;
                case ComeGoTabEnum.PlanningPage:
                    fragment = new PlanningPageFragment();
                    break;
            }

            return fragment;
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        /// <summary>
        /// Only the position is recorded; the tabs are rebuilt in SetupTabBar.
        /// </summary>
        public void OnPageSelected(int position)
        {
            _selectedTabId = position;
        }

        /// <summary>
        /// Asks the pager to refresh its pages from the adapter's current tab list.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
        }

        private void OnFilterInstitutionProfileBarChanged(object sender)
        {
            SetupTabBar();
        }

        public async Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            // Ignores Unknown notification types, and all updates while the user is not in the
            // group dashboard.
            if (notificationType == NotificationType.Unknown || !GroupManager.Instance.IsInGroupDashboard) return;
            await UpdateBadge();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            ThreadingUtils.ExecuteOnMainThread(Activity,async () =>
            {
                await DisplayNotifications();
                if (_below3NotificationListContainer.Visibility == ViewStates.Visible)
                {
                    _topNotificationListAdapter.UpdateData(NotificationComeGoViewModel.AllAlertNotifications);
                }
                // Here the header badge is set from AbsenceTabBadgeCount.
                _notificationBadgeLayout.SetBadgeValue(NotificationComeGoViewModel.AbsenceTabBadgeCount);
            });
        }

        public async void OnDeleteAppNotifications(object sender, NotificationChangeArguments arg)
        {
            if (!IsVisible || arg.NotificationType == NotificationType.Unknown)
                return;
            if (arg.NotificationArea == NotificationArea.Presence)
            {
                await UpdateBadge();
            }

            // Only the first id in the message is matched, and the item is removed from the local
            // list without fetching again.
            var viewModel = NotificationComeGoViewModel.NotificationComeGoViewModels.FirstOrDefault(x => arg.NotificationIds?.Any() == true && x.NotificationId == arg.NotificationIds[0].NotificationId);
            if (viewModel != null) NotificationComeGoViewModel.NotificationComeGoViewModels.Remove(viewModel);
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // If the inline list is shown, it is rebound to the remaining items; if the
                // see-all container is shown instead, the badge shows how many items remain.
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
        /// Fetches notifications with no filter and puts the absence badge text on the tab whose
        /// TabId is 0, the first tab. Other tabs are left unchanged.
        /// </summary>
        private async Task UpdateBadge()
        {
            var notificationModel = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(null);
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Nothing is updated if the fragment can no longer update its views, the fetch
                // returned null or the tabs have not been built yet.
                if (!ServiceOperationUtils.CheckIfShouldContinue(this) || notificationModel == null || _tabBarItems == null) return;
                for (var i = 0; i < _tabBarItems.Count; i++)
                {
                    var tabLayout = _tabLayout.GetTabAt(i);
                    if (int.Parse(_tabBarItems[i].TabId) == 0)
                    {
                        tabLayout.SetBadge(notificationModel.AbsenceTabBadgeString);
                    }
                }
            });
        }
    }
}
