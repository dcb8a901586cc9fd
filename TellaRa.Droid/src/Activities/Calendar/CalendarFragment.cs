/*
 * Builds and runs the calendar screen, which has a swipe-locked tab pager and a notification area
 * above it. CreateListFragment builds the tab list once, and later delegate or group changes add
 * or remove the important-date tab. DisplayNotifications refreshes a static notification view
 * model. By badge count it then shows up to two rows, a single "see all" container or nothing, and
 * copies the count to the header badge and the invitation tab. Click handlers on the warning bar
 * and the "see all" container hold the overview's single-thread queue lock. Orientation, read from
 * the overview fragment, decides whether the tab bar and notification section are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using Plugin.SecureStorage;
using AndroidX.ViewPager.Widget;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Droid.Activities.Calendar;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Calendar.ImportantDate;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.CustomViews.NotificationTabBadge;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.Enums.App;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.Droid.Activities.Calendar
{
    using Configuration = Android.Content.Res.Configuration;
    /// <summary>
    /// The page-change listener lets the pager report tab switches. The two handler interfaces
    /// receive app-wide notification updates and front-page redirects.
    /// </summary>
    public class CalendarFragment : AulaBaseFragment, ViewPager.IOnPageChangeListener,
    IAulaNotificationHandler, IAulaSettingsRedirectionHandler
    {
        protected override string MainModuleType { get { return "calendar"; } }
        /// <summary>
        /// Starts with one slot, so SetupCustomViewForInvitationLayout runs one call at a time and
        /// overlapping resumes cannot attach the badge view together.
        /// </summary>
        readonly SemaphoreSlim _invitationTabSemaphoreSlim = new SemaphoreSlim(1);

        private Context _context;

        private List<TabBarItem> _tabBarItems;
        private CalendarViewPagerAdapter _viewPagerAdapter;
        private RecyclerView _notificationListRecyclerView;
        /// <summary>
        /// Static, so every instance shares it. The constructor's background fetch, OnCreate and
        /// each DisplayNotifications call all assign it, and the last assignment wins.
        /// </summary>
        public static NotificationCalendarListViewModel NotificationCalendarViewModel { get; private set; }

        TextView _tvSeeAll;
        TextView _tvNotificationTitle;
        LinearLayout _allNotificationContainer;
        LinearLayout _below3NotificationListContainer;
        SwipeDisabledViewPager _vpCalendar;
        AulaTabLayout _tlCalendar;
        NotificationBadgeLayout _notificationBadgeLayout;
        CalendarNotificationAdapter _topNotificationListAdapter;
        LinearLayout _llWarning;
        TextView _tvWarningMessage;
        /// <summary>
        /// Set to true in OnCreate and OnPageSelected and read through StateShouldBeChange. This
        /// class never resets it to false.
        /// </summary>
        bool _isChangeOrientation;
        NotificationTabBadgeLayout _invitationTabBadgeLayout;
        TabLayout.Tab _invitationTab;
        /// <summary>
        /// Index of the tab that CreateViewPager selects. It defaults to 0, the overview tab, and
        /// changes on page selection or redirect.
        /// </summary>
        int _currentTabSelected;
        CalendarOverviewFragment _calendarOverviewFragment;
        TabBarItem _importantDateTab;
        ViewGroup _notificationSection;
        CalendarOverviewViewModel CalendarOverviewViewModel;
        /// <summary>
        /// Static, so the front-page redirect in RedirectByAppSetting happens once per process, not
        /// once per fragment instance.
        /// </summary>
        static bool _firstRedirect = true;
        /// <summary>
        /// True while no overview fragment exists or it reports portrait. When false, the tab bar
        /// and notification section are hidden and notification refreshes are skipped.
        /// </summary>
        bool _isLoadTabBarUI => _calendarOverviewFragment?.IsPortraitOverviewFragment ?? true;
        #region FRAGMENT LIFECYCLE

        public CalendarFragment()
        {
            // Starts loading the shared notification view model without waiting. The constructor
            // returns before the load finishes.
            FetchCalendarViewModel().ConfigureAwait(false);
        }

        public static CalendarFragment NewInstance()
        {
            return new CalendarFragment();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            _context = context;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Each creation replaces the static notification view model with a new one, which
            // DisplayNotifications later fills from the data manager.
            _isChangeOrientation = true;
            NotificationCalendarViewModel = new NotificationCalendarListViewModel();
            CalendarOverviewViewModel = new CalendarOverviewViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_calendar, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Order matters. CreateView must bind the pager and tab layout before
            // CreateListFragment builds the pager. HandleViewOrientation runs last so the views it
            // hides exist.
            CreateView(view);
            CreateListFragment();
            HandleViewOrientation();
            // Any delegate change reruns SetDelegateAccess, which updates the warning bar and also
            // refreshes notifications.
            DelegateAccessManager.Instance.SubscribeChange(this, async (sender) =>
            {
                await SetDelegateAccess();
            });
        }

        /// <summary>
        /// Runs in this order: restore the delegate context, update the warning bar and
        /// notifications, adjust the important-date tab, then attach the invitation badge view.
        /// After these awaits, the badge refresh runs only when CheckIfShouldContinue passes and
        /// the layout is portrait.
        /// </summary>
        public override async void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            await CalendarOverviewViewModel.SetDelegateContextFromLocal();
            await SetDelegateAccess();
            ShowOrHideImportantDateTab();
            await SetupCustomViewForInvitationLayout();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }
            if (_isLoadTabBarUI)
            {
                UpdateLayoutNotification();
            }
        }

        /// <summary>
        /// With a delegate set, the warning bar shows the overview's delegated info text. With
        /// none, the bar is hidden and the overview is flagged to reload on its next load.
        /// </summary>
        async Task SetDelegateAccess()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (DelegateAccessManager.Instance.CurrentDelegate != null)
                {
                    _llWarning.Visibility = ViewStates.Visible;
                    _tvWarningMessage.Text = _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.DelegatedInfoString;
                }
                else
                {
                    // GetCalendarOverviewFragment creates the overview fragment if needed, so this
                    // line always has an instance to flag.
                    GetCalendarOverviewFragment().ForceNewLoad = true;
                    _llWarning.Visibility = ViewStates.Gone;
                }
            });

            await DisplayNotifications();
        }

        #endregion

        /// <summary>
        /// Binds every view field and sets the translated texts. It must run before any other
        /// method here that touches these fields.
        /// </summary>
        void CreateView(View view)
        {
            _vpCalendar = view.FindViewById<SwipeDisabledViewPager>(Resource.Id.vpCalendar);
            _tlCalendar = view.FindViewById<AulaTabLayout>(Resource.Id.tlCalendar);
            _notificationSection = view.FindViewById<ViewGroup>(Resource.Id.notificationSection);
            _llWarning = view.FindViewById<LinearLayout>(Resource.Id.llWarning);
            _llWarning.Click += OnLayoutWarning_Click;
            _tvWarningMessage = view.FindViewById<TextView>(Resource.Id.tvWarningMessage);
            _allNotificationContainer = view.FindViewById<LinearLayout>(Resource.Id.allNotificationContainer);
            _notificationListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.notificationListRecyclerView);
            _below3NotificationListContainer = view.FindViewById<LinearLayout>(Resource.Id.below3NotificationListContainer);
            _notificationBadgeLayout = view.FindViewById<NotificationBadgeLayout>(Resource.Id.notificationBadgeLayout);
            _tvNotificationTitle = view.FindViewById<TextView>(Resource.Id.tvNotificationTitle);
            _tvSeeAll = view.FindViewById<TextView>(Resource.Id.tvNotViewMore);
            _tvNotificationTitle.Text = "NOTIFICATION_AND_INVITATION".Translate();
            _tvSeeAll.Text = "SEE_ALL_BUTTON_TEXT".Translate();
            // The see-all button's accessibility text comes from the overview view model, which
            // OnCreate created before this runs.
            _tvSeeAll.ContentDescription = CalendarOverviewViewModel.AccessSeeAllButton;

            InitNotificationRecyclerView();
        }

        void InitNotificationRecyclerView()
        {
            // layout
            _notificationListRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Activity));

            // Adapter
            _topNotificationListAdapter = new CalendarNotificationAdapter
            {
                EnableNoItemCell = false
            };
            _notificationListRecyclerView.SetAdapter(_topNotificationListAdapter);
            // Row taps and the open-or-delete button on each row go to separate handlers. Those
            // handlers route only NotificationCalendarViewModel items.
            _topNotificationListAdapter.ItemClick += OnTopNotificationItemClick;
            _topNotificationListAdapter.OpenOrDeleteClick += OnDeleteItemClicked;
        }

        /// <summary>
        /// Tapping the warning bar calls SetDelegate with no argument and clears the stored
        /// institution profile id of the current delegate. It then rebuilds the important-date tab
        /// and broadcasts a badge deletion. The queue lock stops overlapping taps, and the finally
        /// block releases it even if an await throws.
        /// </summary>
        async void OnLayoutWarning_Click(object sender, EventArgs e)
        {
            // When the lock cannot be taken, the method returns without releasing, because it
            // never acquired the lock.
            if (!await _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.SingleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }
            try
            {
                _llWarning.Visibility = ViewStates.Gone;

                await DelegateAccessManager.Instance.SetDelegate();
                var sqliteInstitutionDelegatedContextManager = ServiceLocator.Current.GetInstance<SQLiteDelegatedContextManager>();
                sqliteInstitutionDelegatedContextManager.DeleteInstitutionProfileIdOfCurrentDelegate();
                ShowOrHideImportantDateTab();

                UpdateTabBarNotificationsInApp();
            }
            finally
            {
                _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.SingleThreadQueue.Release();
            }
        }

        void UpdateTabBarNotificationsInApp()
        {
            // Other listeners receive a Delete change of type Badge through the messaging center
            // and can recompute their badges.
            NotificationMessagingCenter.NotifyNotificationListChanged(this, new NotificationMessagingCenter.NotificationChangeArguments(NotificationMessagingCenter.NotificationChangeType.Delete, NotificationType.Badge));
        }

        /// <summary>
        /// Static because it touches only the static view model, which is what lets the constructor
        /// start it. It uses a default filter.
        /// </summary>
        static async Task FetchCalendarViewModel()
        {
            var filter = new NotificationTableViewFilter();
            NotificationCalendarViewModel = await NotificationDataManager.Instance.GetCalendarViewModel(filter);
        }

        /// <summary>
        /// Does nothing when the overview view model disallows notifications. Otherwise it
        /// refetches and, on the main thread, picks a layout by badge count. A count of 0, or no
        /// view model, hides both containers. A count of 1 or 2 shows the short list. A count of 3
        /// or more shows the "see all" container. For example, a count of 2 lists the first two
        /// alerts, and a count of 5 shows only the container.
        /// </summary>
        async Task DisplayNotifications()
        {
            if (!CalendarOverviewViewModel.AllowNotificationToBeShown)
            {
                return;
            }
            await FetchCalendarViewModel();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (NotificationCalendarViewModel != null && NotificationCalendarViewModel.CalendarOverviewBadgeCount > 0)
                {
                    if (NotificationCalendarViewModel.CalendarOverviewBadgeCount <= 2)
                    {
                        _below3NotificationListContainer.Visibility = ViewStates.Visible;
                        _allNotificationContainer.Visibility = ViewStates.Gone;

                        // SelectedTabPosition is -1 when no tab is selected, and ElementAt would
                        // throw on -1. TabId "1" marks the notifications tab, whose own page
                        // already lists these items.
                        var selectedTabPosition = _tlCalendar.SelectedTabPosition;

                        if (selectedTabPosition != -1 && (_tabBarItems.ElementAt(selectedTabPosition).TabId == "1"))
                        {
                            _below3NotificationListContainer.Visibility = ViewStates.Gone;
                        }

                        //Display items in notification list
                        var topThreeNotification = NotificationCalendarViewModel.AllAlertNotifications.Take(2).ToList();
                        _topNotificationListAdapter.UpdateData(topThreeNotification);
                    }
                    else
                    {
                        _allNotificationContainer.Visibility = ViewStates.Visible;
                        _below3NotificationListContainer.Visibility = ViewStates.Gone;

                        // Removing the handler before adding it keeps exactly one subscription,
                        // however often this branch runs.
                        _allNotificationContainer.Click -= OnTopNotificationContainerClick;
                        _allNotificationContainer.Click += OnTopNotificationContainerClick;
                    }
                }
                else
                {
                    _below3NotificationListContainer.Visibility = ViewStates.Gone;
                    _allNotificationContainer.Visibility = ViewStates.Gone;

                    // With no badge count, the adapter is still refreshed so stale rows do not
                    // linger. This reads AllAlertNotifications only when the view model is not null,
                    // because the earlier null check only guards the count.
                    if (NotificationCalendarViewModel != null)
                    {
                        _topNotificationListAdapter.UpdateData(NotificationCalendarViewModel.AllAlertNotifications);
                    }
                }

                // Runs after every branch, so the header badge and the invitation tab badge track
                // the fresh count.
                UpdateLayoutNotification();
            });
        }

        /// <summary>
        /// Opens the full notification list under the same queue lock as the warning bar, so a
        /// quick second tap cannot start a second activity.
        /// </summary>
        async void OnTopNotificationContainerClick(object sender, EventArgs e)
        {
            if (!await _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.SingleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }
            try
            {
                var intent = AllNotificationActivity.NewIntent(this);
                StartActivity(intent);
            }
            finally
            {
                _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.SingleThreadQueue.Release();
            }
        }

        /// <summary>
        /// Returns early while no view model is loaded. Otherwise it copies one count to both the
        /// header badge and the invitation tab badge.
        /// </summary>
        void UpdateLayoutNotification()
        {
            if (NotificationCalendarViewModel == null)
            {
                return;
            }
            _notificationBadgeLayout.SetBadgeValue(NotificationCalendarViewModel.CalendarOverviewBadgeCount);
            DrawBadgeForInvitationTab(NotificationCalendarViewModel.CalendarOverviewBadgeCount);
        }

        /// <summary>
        /// For invite categories and surveys, the row's button deletes the notification outright.
        /// Every other notification is treated as an ordinary tap.
        /// </summary>
        async void OnDeleteItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                if (notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite ||
                    notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher ||
                    notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross ||
                    notification.IsSurvey)
                {
                    await NotificationCalendarViewModel.DeleteNotificationsFromNotificationList(notification);
                    // Checked again after the await, because the fragment may have changed state
                    // before the row is removed from the adapter.
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                    {
                        return;
                    }
                    _topNotificationListAdapter?.RemoveItem(notification);
                }
                else
                {
                    await BaseNotificationOnClick(notification);
                }
            }
        }

        async void OnTopNotificationItemClick(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                await BaseNotificationOnClick(notification);
            }
        }

        /// <summary>
        /// Handles a notification tap in one of three ways. Notifications marked for deletion are
        /// deleted and their row removed. Surveys open their URL and are deleted in the callback.
        /// All others redirect through the calendar helper, which deletes in its callback. Items
        /// flagged IsGoToEventAndDeleteNotification are also deleted right after the redirect
        /// starts.
        /// </summary>
        async Task BaseNotificationOnClick(NotificationCalendarViewModel item)
        {
            if (item.ShouldDeleteNotification)
            {
                await NotificationCalendarViewModel.DeleteNotificationsFromNotificationList(item);
                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                {
                    return;
                }
                _topNotificationListAdapter?.RemoveItem(item);
            }
            else
            {
                if (item.IsSurvey)
                {
                    item.RedirectToUrl(async() =>
                    {
                        await NotificationCalendarViewModel.DeleteNotificationsFromNotificationList(item);
                        _topNotificationListAdapter?.RemoveItem(item);
                    });
                    // The return stops a survey from also going through calendar redirection
                    // below.
                    return;
                }
                CalendarNotificationRedirectionHelper.RedirectToView(Context, item,
                   async (model) =>
                   {
                       await NotificationCalendarViewModel.DeleteNotificationsFromNotificationList(item);
                   });
                if (item.IsGoToEventAndDeleteNotification)
                {
                    await NotificationCalendarViewModel.DeleteNotificationsFromNotificationList(item);
                }
            }
        }

        /// <summary>
        /// Draws the badge only when the tab stored at index 1 has the uppercase notifications
        /// title. For example, when notifications are not allowed, index 1 holds important dates or
        /// My calendar, and no badge is drawn on it.
        /// </summary>
        void DrawBadgeForInvitationTab(int count)
        {
            if (_invitationTab?.Text == "CALENDAR_NAVBAR_TAB_NOTIFICATIONS".Translate().ToUpper())
            {
                _invitationTabBadgeLayout?.SetBadge(count);
            }
        }

        /// <summary>
        /// The adapter is assigned before SetupWithViewPager so the tab layout gets its titles from
        /// it. UpdateListTab supplies the items before the remembered tab is selected.
        /// OnPageSelected is called on this class as a listener, while the PageSelected event
        /// separately tells the overview whether it is showing.
        /// </summary>
        void CreateViewPager()
        {
            _viewPagerAdapter = new CalendarViewPagerAdapter(ChildFragmentManager);
            _vpCalendar.SwipeLocked = true;
            _vpCalendar.Adapter = _viewPagerAdapter;
            _tlCalendar.SetupWithViewPager(_vpCalendar);
            _vpCalendar.AddOnPageChangeListener(this);
            _viewPagerAdapter.UpdateListTab(_tabBarItems);
            // Keeps one page on each side of the current page alive.
            _vpCalendar.OffscreenPageLimit = 1;
            _tlCalendar.GetTabAt(_currentTabSelected).Select();
            _vpCalendar.PageSelected += (sender, args) =>
            {
                // Position 0 is the overview because CreateListFragment always adds it first.
                _calendarOverviewFragment.IsCurrentTabVisible = args.Position == 0;
                if (_calendarOverviewFragment.IsCurrentTabVisible)
                {
                    _calendarOverviewFragment.OnPageSelected();
                }
            };
            // Slides the tab strip 150 pixels right over 1000 ms, then its end action moves it
            // back to 0.
            var animator = _tlCalendar.Animate();
            animator.SetDuration(1000).TranslationX(150).WithEndAction(new Java.Lang.Runnable(() => animator.TranslationX(0))).Start();
        }

        /// <summary>
        /// Attaches a badge layout as the custom view of tab 1. The layout is created once and
        /// reused, with its title copied from the tab text. On the early returns the lock is
        /// released at once. Otherwise it is released in the main-thread action's finally block, so
        /// a second caller waits until the view is attached.
        /// </summary>
        async Task SetupCustomViewForInvitationLayout()
        {
            await _invitationTabSemaphoreSlim.WaitAsync();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                _invitationTabSemaphoreSlim.Release();
                return;
            }
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                _invitationTabSemaphoreSlim.Release();
                return;
            }
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                try
                {
                    var tab = _tlCalendar.GetTabAt(1);
                    if (tab != null)
                    {
                        _invitationTab = tab;
                        if (_invitationTabBadgeLayout == null)
                        {
                            _invitationTabBadgeLayout = new NotificationTabBadgeLayout(Context);
                            _invitationTabBadgeLayout.TabTitleTextView.Text = tab.Text;
                        }
                        tab.SetCustomView(_invitationTabBadgeLayout);
                        DrawBadgeForInvitationTab(NotificationCalendarViewModel.CalendarOverviewBadgeCount);
                    }
                }
                finally
                {
                    _invitationTabSemaphoreSlim.Release();
                }
            });
        }
        /// <summary>
        /// Creates the overview fragment lazily and caches it, so the tab, ForceNewLoad and the
        /// other callers share one instance.
        /// </summary>
        CalendarOverviewFragment GetCalendarOverviewFragment()
        {
            if (_calendarOverviewFragment != null)
            {
                return _calendarOverviewFragment;
            }
            _calendarOverviewFragment = CalendarOverviewFragment.NewInstance();
            return _calendarOverviewFragment;
        }

        /// <summary>
        /// Tab order is fixed at build time. Calendar always comes first. Notifications (TabId "1")
        /// appears only when allowed. Important dates appears only with no delegate and no chosen
        /// group. My calendar comes last. For example, with notifications allowed and a delegate
        /// active, the tabs are Calendar, Notifications, My calendar. Fragments are Lazy, so each
        /// is created only when first requested.
        /// </summary>
        void CreateListFragment()
        {
            _tabBarItems = new List<TabBarItem>();
            var item = new TabBarItem
            {
                Text = "CALENDAR_TAB_TITLE".Translate().ToUpper(),
                Fragment = new Lazy<Fragment>(() => GetCalendarOverviewFragment()),
            };
            _tabBarItems.Add(item);
            var item2 = new TabBarItem
            {
                Text = "CALENDAR_NAVBAR_TAB_NOTIFICATIONS".Translate().ToUpper(),
                TabId = "1",
                Fragment = new Lazy<Fragment>(() => InvitationFragment.InvitationFragment.GetInstance())
            };
            if (CalendarOverviewViewModel.AllowNotificationToBeShown)
            {
                _tabBarItems.Add(item2);
            }
            if (DelegateAccessManager.Instance.CurrentDelegate == null && GroupManager.Instance.ChoosingGroup == null)
            {
                _importantDateTab = NewImportantDateTab();
                _tabBarItems.Add(_importantDateTab);
            }
            var item4 = new TabBarItem
            {
                Text = "MY_CALENDAR_TAB_TITLE".Translate().ToUpper(),
                Fragment = new Lazy<Fragment>(() => Event.BirthdayCalendarFragment.GetInstance())
            };
            _tabBarItems.Add(item4);
            CreateViewPager();
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// The notifications tab hides the short list. Any other tab shows it again whenever the
        /// badge count is two or less, including zero.
        /// </summary>
        public void OnPageSelected(int position)
        {
            var selectedPage = _tabBarItems.ElementAt(position);
            if (selectedPage != null)
            {
                if (selectedPage.TabId == "1")
                {
                    _below3NotificationListContainer.Visibility = ViewStates.Gone;
                }
                else if (NotificationCalendarViewModel != null && NotificationCalendarViewModel.CalendarOverviewBadgeCount <= 2)
                {
                    _below3NotificationListContainer.Visibility = ViewStates.Visible;
                }
            }
            _isChangeOrientation = true;
            _currentTabSelected = position;
        }

        public bool StateShouldBeChange()
        {
            return _isChangeOrientation;
        }

        #region LISTENERS
        /// <summary>
        /// After another activity returns, the warning bar and notifications are refreshed only
        /// while a delegate is active. Otherwise nothing changes.
        /// </summary>
        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                _llWarning.Visibility = ViewStates.Visible;
                _tvWarningMessage.Text = _calendarOverviewFragment.CalendarMainViewModel.PortraitVM.DelegatedInfoString;

                await DisplayNotifications();
            }
        }
        #endregion

        /// <summary>
        /// One factory builds the important-date tab both at startup and when it is restored later.
        /// </summary>
        static TabBarItem NewImportantDateTab() => new TabBarItem
        {
            Text = "CALENDAR_IMPORTANT_DATE".Translate().ToUpper(),
            Fragment = new Lazy<Fragment>(() => ImportantDateFragment.GetInstance())
        };

        void ShowOrHideImportantDateTab()
        {
            // If the tab was never created at startup, _importantDateTab is null. The lookup then
            // finds nothing, and the else branch creates the tab before adding it.
            var tabItem = _tabBarItems.FirstOrDefault(x => x == _importantDateTab);
            // With a delegate or a chosen group, the tab is removed. Otherwise it is added if
            // absent. Add appends, so a restored tab lands after My calendar, unlike its startup
            // position.
            if (DelegateAccessManager.Instance.CurrentDelegate != null || GroupManager.Instance.ChoosingGroup != null)
            {
                if (tabItem != null) _tabBarItems.Remove(tabItem);
            }
            else if (tabItem == null)
            {
                _importantDateTab ??= NewImportantDateTab();
                _tabBarItems.Add(_importantDateTab);
            }

            // Makes the pager adapter rebuild its pages after any change to the list.
            _viewPagerAdapter.NotifyDataSetChanged();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            HandleViewOrientation();
        }

        /// <summary>
        /// Asks the main activity to switch its landscape calendar mode only while this fragment is
        /// visible. The tab bar and notification section are shown only in portrait. The null
        /// checks allow calls before CreateView has bound the views.
        /// </summary>
        public void HandleViewOrientation()
        {
            var activity = Context as MainActivity;
            if (activity != null && IsCurrentlyVisible())
            {
                activity.SetVisibilityForCalendarLandscape(_isLoadTabBarUI);
            }
            if (_tlCalendar != null)
            {
                _tlCalendar.Visibility = _isLoadTabBarUI ? ViewStates.Visible : ViewStates.Gone;
            }
            if (_notificationSection != null)
            {
                _notificationSection.Visibility = _isLoadTabBarUI ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Public entry point that loads notifications only in the portrait layout.
        /// </summary>
        public async void LoadAppNotificationsOnStart()
        {
            if (_isLoadTabBarUI)
            {
                await DisplayNotifications();
            }
        }

        /// <summary>
        /// Always returns a completed task. UpdateBadges hands its work to the main thread and does
        /// not wait for it.
        /// </summary>
        public Task OnUpdateAppNotifications(NotificationType type)
        {
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return Task.CompletedTask;
            }
            // Skips the update when the fragment is hidden, the type is Unknown, or the layout is
            // landscape.
            if (!(IsVisible && type != NotificationType.Unknown && _isLoadTabBarUI))
            {
                return Task.CompletedTask;
            }

            UpdateBadges();

            return Task.CompletedTask;
        }

        public void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            if (!(IsVisible && arg.NotificationType != NotificationType.Unknown && _isLoadTabBarUI))
            {
                return;
            }

            // Matches only the first id in the arguments. The `== true` comparison turns a null id
            // list into no match instead of an exception.
            var notification = NotificationCalendarViewModel.NotificationViewModels.FirstOrDefault(x => arg.NotificationIds?.Any() == true && x.NotificationId == arg.NotificationIds[0].NotificationId);
            if (notification != null)
            {
                NotificationCalendarViewModel.NotificationViewModels.Remove(notification);
            }
            // Refreshes even when nothing was removed locally, so the badge still follows the
            // refetched data.
            UpdateBadges();
        }

        /// <summary>
        /// On the main thread, refetches through DisplayNotifications. If the short list is
        /// visible, it then loads the full alert list into the adapter, not the two-item slice, and
        /// updates the header badge and the title's accessibility text.
        /// </summary>
        private void UpdateBadges()
        {
            ThreadingUtils.ExecuteOnMainThread(Activity, async () =>
            {
                await DisplayNotifications();
                if (_below3NotificationListContainer.Visibility == ViewStates.Visible)
                {
                    _topNotificationListAdapter.UpdateData(NotificationCalendarViewModel.AllAlertNotifications);
                }
                _notificationBadgeLayout.SetBadgeValue(NotificationCalendarViewModel.CalendarOverviewBadgeCount);
                _tvNotificationTitle.ContentDescription = NotificationCalendarViewModel.AccessNotificationTitleText;
            });
        }

        public void RedirectByAppSetting(FrontPageSettingConfigurationEnum config)
        {
            // Because the flag is static, only the first call in the process does anything. The
            // flag is cleared even when no matching tab exists, so there is no later retry.
            if (_firstRedirect)
            {
                _firstRedirect = false;
                if (config == FrontPageSettingConfigurationEnum.ImportantDatesAndArrangements)
                {
                    // Reading each Lazy's Value creates the fragment of every tab checked until
                    // the first important-date match.
                    var index = _tabBarItems.FindIndex(x => x.Fragment?.Value is ImportantDateFragment);
                    if (index == -1)
                    {
                        return;
                    }
                    _currentTabSelected = index;
                    _tlCalendar.GetTabAt(_currentTabSelected).Select();
                }
            }
        }
    }
}
