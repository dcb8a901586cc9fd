/*
 * Runs the app's main signed-in screen: a ViewPager of module and widget pages with a bottom
 * navigation bar, both built from the current profile's page configuration. InitViewPager and
 * InitBottomBar build their lists in the same order (modules, then "groups", then widgets as
 * "Widget_<index>"), so a bottom bar item id is also the TabId that LoadFragment looks up in the
 * pager. A bottom bar click goes through SwitchToView, which can stop for an unsaved message edit
 * or open a browser widget externally, and otherwise moves the pager. The page-change listener
 * then pauses the old fragment, resumes the new one and sets the static ACTIVE_MODULE. Badge
 * counts from NotificationDataManager are written into the static bottom bar lists, and logout
 * events, back presses and tablet split view are handled here too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Calendar;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.ComeGo;
using TellaRa.Droid.Activities.ContactsList;
using TellaRa.Droid.Activities.Document;
using TellaRa.Droid.Activities.Gallery;
using TellaRa.Droid.Activities.Groups;
using TellaRa.Droid.Activities.Login;
using TellaRa.Droid.Activities.Menu;
using TellaRa.Droid.Activities.Messages;
using TellaRa.Droid.Activities.Messages.MessageThread;
using TellaRa.Droid.Activities.Overview;
using TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterDataFilteringEntry;
using TellaRa.Droid.CustomViews.AulaPortalWebViewFragment;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Utils.Messages;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Droid.Views.MainPage;
using TellaRa.Enums;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.Styles;
using TellaRa.ViewModels.AulaMainPage;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Login;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.ViewModels.Notification;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;

namespace TellaRa.Droid
{
	/// <summary>
	/// The listed configuration changes (rotation, screen size, keyboard) are handled without
	/// recreating the activity, so the pager and its fragments stay alive. AdjustResize shrinks the
	/// layout when the soft keyboard opens, and StateHidden keeps the keyboard closed on entry.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, Exported = true, Theme = "@style/AulaDarkColorMainAppCompatThemeNoPreview")]
    public class MainActivity : AulaBaseAbstractPushNotificationNavigatorActivity, IAulaNotificationHandler
    {
        #region fields

        /// <summary>
        /// Set in OnCreate once the restore check passes, and exposed through Instance so other
        /// code can reach the running activity.
        /// </summary>
        private static MainActivity _instance;
        #endregion

        #region properties

        public static MainActivity Instance => _instance;
        private string _currentViewItemId { get; set; }
        /// <summary>
        /// Static TabId of the page the pager shows. It is set in OnPageSelected and read in
        /// OnResume and OnPause to find the fragment that gets the resume or pause hook.
        /// </summary>
        public static string ACTIVE_MODULE { get; set; } = null;
        private ViewPager _viewPager;

        /// <summary>
        /// Pager pages in adapter order; LoadFragment maps a bottom bar id to a pager index by
        /// matching TabId in this list.
        /// </summary>
        private List<TabBarItem> _tabBarItems = new List<TabBarItem>();

        private ViewStub _viewPagerStub;
        AulaFragmentViewPagerAdapter _viewPagerAdapter;

        AulaMainPageBottomNavigationView _bottomNavigationView;
        /// <summary>
        /// Shared static view model; InitBottomBar passes it to the bottom bar and uses it to order
        /// the visible items.
        /// </summary>
        public static AulaMainPageViewModel ViewModel = new AulaMainPageViewModel();
        private const string CURRENT_VIEW = "CURRENT_VIEW";
        private const string FIRST_LOAD = "FIRST_LOAD";
        /// <summary>
        /// True until the first OnResume, so the resume hook is not sent to a fragment while
        /// OnCreate's bottom bar setup is still doing the first selection.
        /// </summary>
        private bool _firstLoading = true;
        public override View PageProgressBar { get; set; }
        private ProfileManager _profileManager;
        public MessageThreadFragment MessageThreadFragment { get; set; }
        private MessagesOverviewFragment _messagesOverviewFragment;
        private List<BottomNavigationItemDTO> _bottomNavigationItemDTOs;
        /// <summary>
        /// Set after the first bottom bar setup finishes, so later rebuilds select an item only
        /// when forceChange is set.
        /// </summary>
        private bool _isTabBarLoaded = false;
        public NotificationBadgeListViewModel NotificationOverviewViewModel { get; set; } = new NotificationBadgeListViewModel();
        public FilterAndSortType Filter = FilterAndSortType.FilterAll;
        public FilterAndSortType Sort = FilterAndSortType.SortDate;
        public SortOrderEnum SortType = SortOrderEnum.Descending;
        private BackButtonPressedHandler _backHandler;

        /// <summary>
        /// The `||` short-circuits, so the DTO list is only read when the view reports no data. The
        /// list is assigned inside InitBottomBar's background task and is null before that.
        /// </summary>
        public bool HasBottomBarAnyData => _bottomNavigationView.HasAnyData || _bottomNavigationItemDTOs.Any();
        #endregion

        /// <summary>
        /// Starts at construction time, so a back press within 300 ms of the activity being created
        /// already counts as the second tap in CloseAppByDoubleTap.
        /// </summary>
        DateTime _backButtonLastPressedTime = DateTime.Now;
        public LinearLayout Profilebar;


        public static void Create()
        {
            // ClearTask together with NewTask clears the existing task so this activity becomes
            // its root. NewTask is also what allows the start from the application context instead
            // of an activity.
            Android.App.Application.Context.StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)).AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask));
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the base class reports the app state as destroyed, setup stops here: no instance,
            // no views, no subscriptions.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            _instance = this;

            _profileManager = ProfileManager.Instance;
            // The handler calls OnBackButtonPressed. Once registered with the dispatcher it
            // receives system back presses before the default behaviour.
            _backHandler = new(OnBackButtonPressed);

            OnBackPressedDispatcher.AddCallback(_backHandler);

            _ = Task.Run(() => ProfileUtils.SubscribeToForceUpdate(this));
            // Signed in: the device and its push token are registered for this profile.
            _ = Task.Run(() => new TellaRa.ServiceManagers.RemoteNotificationServiceManager().RegisterDevice());

            // Cleared again in OnDestroy, so the flag follows the lifetime of this activity.
            LoginWithPinActivity.MainActivityIsInTheStack = true;

            // The layout must be set before InitViewPager and InitBottomBar, because both look
            // their views up by id.
            SetContentView(Resource.Layout.activity_main);
            var filteredModules = _profileManager.Profile.PageConfiguration.FilteredModuleConfigurations;
            var widgets = _profileManager.Profile.PageConfiguration.AllWidgets;
            // The pager is set up first. Both calls get the same module and widget lists, which
            // keeps pager TabIds and bottom bar ids in step.
            InitViewPager(filteredModules, widgets);

            InitBottomBar(filteredModules, widgets);

            PageProgressBar = FindViewById<View>(Resource.Id.pageProgressBar);
            PageProgressBar.Visibility = ViewStates.Gone;
            Profilebar = FindViewById<LinearLayout>(Resource.Id.layoutMainProfileBar);
            Profilebar?.SetBackgroundResource(Resource.Drawable.top_bar_background);

            // When the institution profile has CommunicationBlock set, a blocking-communication
            // dialog is shown at once on top of the new screen.
            if (ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
            {
                BlockingCommunicationHelper.CreateBlockingCommunicationCustomDialogForPost(this).Show();
            }

            // Subscribe to when the tabbar was ordered the first time for a specific profile
            TabChangeMessagingCenter.SubscribeTabBarOrderChange(this, OnTabBarOrderChange);
            
            // These subscriptions are made from a background task. OnLogoutNeeded serves both
            // logout events, and reaching the login screen removes them through
            // UnSubscribeLogoutEvents.
            Task.Run(() =>
            {
                // Subscribe to when a logout is needed
                LoginMessagingCenter.SubscribeLogout(this, OnLogoutNeeded);
                LoginMessagingCenter.SubscribeLogoutIfPinCodeView(this, OnLogoutNeeded);
                LoginMessagingCenter.SubscribeLoginScreenEncountered(this, UnSubscribeLogoutEvents);
            });
        }

       
        /// <summary>
        /// Runs when the tab bar order changes. Only the bottom bar is rebuilt, on the main thread,
        /// and forceChange keeps the current tab instead of jumping to the first item. The pager
        /// and its tab list are left as they are.
        /// </summary>
        private void OnTabBarOrderChange(object obj)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                var filteredModules = _profileManager.Profile.PageConfiguration.FilteredModuleConfigurations;
                var widgets = _profileManager.Profile.PageConfiguration.AllWidgets;
                InitBottomBar(filteredModules, widgets, forceChange: true);
            });
        }

		protected override void OnResume()
		{
			base.OnResume();

            InitToolbar();

            LoginPageViewModel.StopAndLogLoginTimer();

			// From the second resume on, the bottom bar reselects its previous or first item and
			// the active fragment gets its main-module resume hook, paired with the pause hook
			// sent in OnPause.
			if (_firstLoading == false)
			{
				_bottomNavigationView?.SelectPreviousOrFirstItem();
				AndroidX.Fragment.App.Fragment fragment = this._tabBarItems?.FirstOrDefault(x => x?.TabId == ACTIVE_MODULE)?.Fragment?.Value;
				this.TriggerOnMainModuleResume(fragment);
			}
			else
			{
				this._firstLoading = false;
			}
		}

		protected override void OnPause()
        {
            base.OnPause();
	        // Reading the fragment value of the active tab gives the fragment to pause. If
	        // ACTIVE_MODULE matches no tab, null is passed and no hook runs.
	        AndroidX.Fragment.App.Fragment fragment = this._tabBarItems?.FirstOrDefault(x => x?.TabId == ACTIVE_MODULE)?.Fragment?.Value;
	        this.TriggerOnMainModulePaused(fragment);
        }

		/// <summary>
		/// Forwards the activity resume to the fragment if it is one of the two base fragment
		/// types. Both checks run, so a fragment that is both types gets both calls.
		/// </summary>
		private void TriggerOnMainModuleResume(AndroidX.Fragment.App.Fragment fragment)
		{
			if (fragment is AulaBaseFragment aulaBaseFragment)
			{
				aulaBaseFragment.OnMainModuleResume();
			}

			if (fragment is AulaBaseListFragment aulaBaseListFragment)
			{
				aulaBaseListFragment.OnMainModuleResume();
			}
		}

		private void TriggerOnMainModulePaused(AndroidX.Fragment.App.Fragment fragment)
		{
			if (fragment is AulaBaseFragment aulaBaseFragment)
			{
				aulaBaseFragment.OnMainModulePause();
			}

			if (fragment is AulaBaseListFragment aulaBaseListFragment)
			{
				aulaBaseListFragment.OnMainModulePause();
			}
		}

		/// <summary>
		/// Clears the current badge model, loads a new one for all modules, then applies it to the
		/// bottom bar. CheckIfShouldContinue is checked after the await so that badges are not
		/// pushed into the views of an activity that should no longer be updated.
		/// </summary>
		private async Task GetBadgeNotifications()
        {
            NotificationOverviewViewModel.ClearViewModel();

            NotificationOverviewViewModel =
                await NotificationDataManager.Instance.GetBadgeViewModelFromAllModules();
            
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            await SetBadges(NotificationOverviewViewModel);
        }
        /// <summary>
        /// Updating the tabbar badges
        /// </summary>
        /// <param name="notificationModel"></param>
        private async Task SetBadges(NotificationBadgeListViewModel notificationModel)
        {
            if (notificationModel == null) return;

            // Badges are first written into the original item list, keyed by module id. Widget
            // items take the count from WidgetBadges under their widget's id, or 0 when that id is
            // missing.
            foreach (BottomNavigationItemDTO item in
                     AulaMainPageViewModel.OriginalBottomBarItemsData.OfType<BottomNavigationItemDTO>())
            {
                switch (item.Id)
                {
                    case "overview":
                        item.Badge = notificationModel.PostsBadges;
                        break;
                    case "messages":
                        item.Badge = notificationModel.MessagesBadges;
                        break;
                    case "gallery":
                        item.Badge = notificationModel.GalleryBadges;
                        break;
                    case "calendar":
                        item.Badge = notificationModel.CalendarBadges;
                        break;
                    case "documents":
                        item.Badge = notificationModel.DocumentBadges;
                        break;
                    case "presence":
                        item.Badge = notificationModel.ComeGoBadges;
                        break;
                    default:
                        if (item.Id?.Contains("Widget") == true)
                        {
                            item.Badge = notificationModel?.WidgetBadges?.ContainsKey(item.WidgetConfigurationDto.Widget.Id) ?? false ? notificationModel.WidgetBadges[item.WidgetConfigurationDto.Widget.Id] : 0;
                        }

                        break;
                }

                // The displayed items are copies made in InitBottomBar, so every displayed item
                // whose id matches gets the same badge copied over.
                AulaMainPageViewModel.BottomBarItemsData.FindAll(x => x.Id == item.Id).ForEach(x => x.Badge = item.Badge);
            }

            if (_bottomNavigationView.MoreBottomItem != null)
            {
                // The "more" item shows the total of the items it holds; for example, hidden items
                // with badges 2 and 3 give it 5.
                _bottomNavigationView.MoreBottomItem.Badge = _bottomNavigationView.MoreBottomItem.MoreBottomItems.Sum(x => x.Badge);
            }

            await _bottomNavigationView.RefreshData();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Writes FIRST_LOAD as false and the current tab id into the saved state. The message
            // thread fragment reference is dropped before saving.
            outState.PutBoolean(FIRST_LOAD, false);
            outState.PutString(CURRENT_VIEW, _currentViewItemId);
            MessageThreadFragment = null;
            base.OnSaveInstanceState(outState);
        }

        protected override void OnDestroy()
        {
            LoginWithPinActivity.MainActivityIsInTheStack = false;
            if (_bottomNavigationView != null)
            {
                // The bottom bar keeps a delegate to this activity's method, so the handler is
                // detached here. Removing the back callback takes it out of the dispatcher.
                _bottomNavigationView.OnItemClicked -= OnNavigationItemClicked;
            }
            _backHandler?.Remove();
            base.OnDestroy();
        }

        /// <summary>
        /// Returns false when SwitchToView refuses or redirects. After a real switch, an
        /// accessibility focus event is sent from the search button unless the item is "more-item".
        /// </summary>
        private async Task<bool> OnNavigationItemClicked(BottomNavigationItemDTO item)
        {
            if (!await SwitchToView(item))
            {
                return false;
            }

            if (!item.Id.Equals("more-item"))
            {
                _searchBtn.SendAccessibilityEvent(EventTypes.ViewFocused);
                return true;
            }

            return true;
        }

        private async Task<bool> SwitchToView(BottomNavigationItemDTO bottomItemDto)
        {
            // Tapping the tab that is already shown does nothing: no reload and no badge refresh.
            if (_currentViewItemId == bottomItemDto.Id)
            {
                return false;
            }

            if (await CheckIfEditingMessage())
            {
                return false;
            }

            AndroidKeyboardUtils.HideKeyboard(this);

            // Widgets marked ShouldOpenBrowser open their SSO URL in the system browser. The
            // method returns false and the current tab id is left unchanged, so the pager stays
            // where it was.
            if (bottomItemDto?.WidgetConfigurationDto?.ShouldOpenBrowser ?? false)
            {
                await Browser.OpenAsync(await bottomItemDto.WidgetConfigurationDto.Widget.GetSsoWidgetUrlAsync());
                return false;
            }

            // The id is stored before the pager moves, so a second tap on the same item while the
            // first is still loading is caught by the check above.
            _currentViewItemId = bottomItemDto.Id;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                LoadFragment(_currentViewItemId);
            });

            // Every successful switch also reloads the badge counts.
            await GetBadgeNotifications();
            return true;
        }

        /// <summary>
        /// If the user is editing a message, check if it will continue
        /// </summary>
        /// <returns>If it should stop (returns true), or continue (returns false)</returns>
        private async Task<bool> CheckIfEditingMessage()
        {
            // Blocks leaving the messages tab only when the thread fragment is editing, the
            // message has changed, and the warning call returns false. In every other editing case
            // the edit is ended here and the switch goes on.
            if (_currentViewItemId == "messages" && MessageThreadFragment != null)
            {
                if (MessageThreadFragment.MessageListViewModel?.IsEditingMessage ?? false)
                {
                    if (MessageThreadFragment.HasMessageBeenEdited())
                    {
                        if (!await MessageThreadFragment.MessageListViewModel.ShowIfCancelEditingMessageWillNotBeSavedWarning())
                        {
                            return true;
                        }
                    }

                    MessageThreadFragment.EndEditingMessage();
                }
            }

            return false;
        }

        public bool ShouldUseSplitViewLayout()
        {
            // Split view needs both a tablet and a layout that contains the message thread frame;
            // a tablet layout without that frame falls back to single view.
            return DeviceManager.Instance.IsTablet && FindViewById<FrameLayout>(Resource.Id.tablet_maintPage_frame_messageThread) != null;
        }

        #region Message-delegates

        private void OnOpenMessageThreadDelegate(MessageThreadSubscription messageThreadSubscription)
        {
            // Builds a thread fragment for the subscription and its current folder, and replaces
            // whatever thread was shown in the tablet frame with it.
            MessageThreadFragment = MessageThreadFragment.NewInstance(new ThreadSubscriptionInfoViewModel(messageThreadSubscription, messageThreadSubscription.CurrentFolder));
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.tablet_maintPage_frame_messageThread, MessageThreadFragment).Commit();
        }

        public void RemoveMessageThread()
        {
            if (MessageThreadFragment != null)
            {
                // The fragment is removed in a transaction and the reference is cleared, so
                // CheckIfEditingMessage no longer sees it.
                SupportFragmentManager.BeginTransaction().Remove(MessageThreadFragment).Commit();
                MessageThreadFragment = null;
            }
        }

        #endregion

        /// <summary>
        /// Use this method to achieve ThreadSubscriptions update in the overview, when performing new interactions lite CommentLike and DeleteComment
        /// </summary>
        public async void UpdateThreadsInOverview()
        {
            if (_messagesOverviewFragment != null)
            {
                await _messagesOverviewFragment.RefreshTableViewData();
            }
        }

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // After an OK result for request code 125 the bottom bar is told it returned from
                // the PIN code screen, and badges are reloaded in the background.
                if (requestCode == 125)
                {
                    _bottomNavigationView.NotifyCameBackFromPinCode();
                    _ = Task.Run(GetBadgeNotifications);
                }
                else if (requestCode == 232)
                {
                    // For request code 232 the string extra under key "12" is JSON for a thread
                    // subscription. TypeNameHandling.Auto honours type names embedded in the JSON
                    // when deserializing, and the thread then opens in the split view frame.
                    string messageThreadSubscriptionJson = data.GetStringExtra("12");
                    MessageThreadSubscription messageThreadSubscription = JsonConvert.DeserializeObject<MessageThreadSubscription>(messageThreadSubscriptionJson, new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.Auto
                    });

                    OnOpenMessageThreadDelegate(messageThreadSubscription);
                }
            }
        }

        public void UpdateListMessageThreadDraft(MessageDraft messageDraft, long threadId)
        {
            if (_messagesOverviewFragment != null)
            {
                _messagesOverviewFragment.LoadListDraftWithNewDraft(messageDraft, threadId);
            }
        }

        /// <summary>
        /// Builds the pager on the main thread. The page-change listener is attached before the tab
        /// list is given to the adapter.
        /// </summary>
        private void InitViewPager(List<ModuleConfigurationDto> modules, List<WidgetConfigurationDto> widgets)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
                _viewPagerAdapter = new AulaFragmentViewPagerAdapter(SupportFragmentManager);
                _viewPager.Adapter = _viewPagerAdapter;
                _viewPager.AddOnPageChangeListener(new MainActivityOnPageChangedListener(this));
                _tabBarItems = MapModuleAndWidgetToTabBarItems(modules, widgets);
                // Keeps one page on each side of the visible page alive next to it.
                _viewPager.OffscreenPageLimit = 1;
                _viewPagerAdapter.UpdateListTab(_tabBarItems);
            });
        }

        private void InitBottomBar(List<ModuleConfigurationDto> modules, List<WidgetConfigurationDto> widgets, bool forceChange = false)
        {
            // The item list is built on the calling thread. Ordering, copying and the first
            // selection happen later, after the bottom view has processed the posted action.
            var allowedBottomBarItems = MapModuleAndWidget(modules, widgets);
            _bottomNavigationView = FindViewById<AulaMainPageBottomNavigationView>(Resource.Id.bottom_tabs_AulaMainPageBottomNavigationView);
            // Removing before adding keeps a single subscription when this method runs again after
            // a tab order change.
            _bottomNavigationView.OnItemClicked -= OnNavigationItemClicked;
            _bottomNavigationView.OnItemClicked += OnNavigationItemClicked;

            _bottomNavigationView.SetInitialData(ViewModel, this);

            _bottomNavigationView.Post(() =>
            {
                Task.Run(async () =>
                {
                    // Positions follow configuration order; for example modules [overview,
                    // messages] plus one widget give overview 0, messages 1, groups 2, Widget_0 3.
                    for (int i = 0; i < allowedBottomBarItems.Count; i++)
                    {
                        allowedBottomBarItems[i].Position = i;
                    }

                    // Keeps an unfiltered copy of every allowed item, which SetBadges uses as the
                    // source of badge values.
                    AulaMainPageViewModel.OriginalBottomBarItemsData =
                        allowedBottomBarItems.Select(item => new BottomNavigationItemDTO(item)).OfType<AbstractMainPageBottomBarData>().ToList();

                    // The shared view model gives the ordered set of items to show; an empty list
                    // is used if the view model is null.
                    _bottomNavigationItemDTOs = MainActivity.ViewModel?.ReadBottomTabData(allowedBottomBarItems) ?? new List<BottomNavigationItemDTO>();

                    // Displayed items are fresh copies with selection and badge reset, so badges
                    // appear only after SetBadges copies them in.
                    AulaMainPageViewModel.BottomBarItemsData =
                        _bottomNavigationItemDTOs.Select(item =>
                            new BottomNavigationItemDTO(item)
                            {
                                IsSelected = false,
                                Badge = 0
                            }).OfType<AbstractMainPageBottomBarData>().ToList();

                    await _bottomNavigationView.SetData();

                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        // On a reorder with a known current tab, that tab is kept; otherwise the
                        // first displayed item becomes current. First requires at least one
                        // displayed item.
                        _currentViewItemId = (forceChange && _currentViewItemId != null) ? _currentViewItemId : _bottomNavigationItemDTOs.First().Id;
                        EnableMessageSplitViewIfTablet(_currentViewItemId);

                        // A selection happens on the first load and on a reorder; a reorder keeps
                        // the current tab and marks it selected again.
                        if (forceChange || (_isTabBarLoaded == false))
                        {
                            _bottomNavigationView?.SelectPreviousOrFirstItem();
                        }

                        _isTabBarLoaded = true;
                    });

                    //get badge data
                    GetBadgesAndApplyToBottomBar();

                    // Tells subscribers that login and the first rendering of the main screen have
                    // finished. This is sent from the same background task after the badge load is
                    // started.
                    LoginMessagingCenter.NotifyLoginAndInitialRenderingFinished(this);
                });
            });

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Early-student profiles get a bordered drawable as the bar background; everyone
                // else gets the main background colour.
                _bottomNavigationView.SetBackgroundResource(AulaProfileTypeHelpers.ShouldApplyStylingForEarlyStudent
                    ? Resource.Drawable.border_button_little_kid
                    : Resource.Color.background_main);

                _bottomNavigationView.ImportantForAccessibility = ImportantForAccessibility.No;
            });
        }

        /// <summary>
        /// Fetches a new badge model only when there is none or it has no widget badges; otherwise
        /// the model already held is applied again.
        /// </summary>
        private void GetBadgesAndApplyToBottomBar()
        {
            Task.Run(async () =>
            {
                // load each badge from server
                if (NotificationOverviewViewModel == null || !NotificationOverviewViewModel.WidgetBadges.Any())
                {
                    NotificationOverviewViewModel =
                        await NotificationDataManager.Instance.GetBadgeViewModelFromAllModules();
                }

                await SetBadges(NotificationOverviewViewModel);
            });
        }

        private List<BottomNavigationItemDTO> MapModuleAndWidget(List<ModuleConfigurationDto> modules, List<WidgetConfigurationDto> widgets)
        {
            var result = new List<BottomNavigationItemDTO>();

            // Module items are named with the module name's first character upper-cased and use
            // the module type as id, the same string GetFragmentByModuleType switches on.
            foreach (var module in modules)
            {
                BottomNavigationItemDTO item = new()
                {
                    Name = module.Module.Name.ToUpperFirstCharacter(),
                    Id = module.Module.Type
                };
                result.Add(item);
            }

            // A "groups" item is always added after the modules, whatever the configuration
            // contains.
            result.Add(new BottomNavigationItemDTO()
            {
                Name = "GROUPS_LABEL".Translate(),
                Id = "groups"
            });

            //add widgets
            foreach (var widget in widgets)
            {
                BottomNavigationItemDTO item = new();
                item.Name = widget.Widget.Name;
                // Widget ids come from the widget's position in the list via IndexOf. IndexOf
                // returns the first match, so an entry that compares equal to an earlier one gets
                // the earlier index.
                item.Id = "Widget_" + widgets.IndexOf(widget).ToString();
                item.WidgetConfigurationDto = widget;
                result.Add(item);
            }

            return result;
        }

        private List<TabBarItem> MapModuleAndWidgetToTabBarItems(List<ModuleConfigurationDto> modules, List<WidgetConfigurationDto> widgets)
        {
            var result = new List<TabBarItem>();

            foreach (var module in modules)
            {
                TabBarItem item = new()
                {
                    Fragment = new(() => { return GetFragmentByModuleType(module.Module.Type); }),
                    TabId = module.Module.Type
                };
                result.Add(item);
            }

            TabBarItem item2 = new()
            {
                Fragment = new(() => { return GetFragmentByModuleType("groups"); }),
                TabId = "groups"
            };
            result.Add(item2);

            //add widgets
            foreach (var widget in widgets)
            {
                TabBarItem item = new();
                // Built exactly as in MapModuleAndWidget, so the widget's pager TabId equals its
                // bottom bar id.
                string fragmentId = "Widget_" + widgets.IndexOf(widget).ToString();
                item.Fragment = new(() => {
                    var widgetFragment = new WidgetWebViewFragment(fragmentId);
                    // Each widget page is a web view fragment given the tab id and the widget it
                    // shows.
                    widgetFragment.SetWidget(widget.Widget);
                    return widgetFragment;
                });
                item.TabId = fragmentId;
                result.Add(item);
            }

            return result;
        }

        public void GoToCalendarPage()
        {
            GoToPage("calendar");
        }

        public void GoToOverviewPage()
        {
            GoToPage("overview");
        }

        public void GoToMessagesPage()
        {
            GoToPage("messages");
        }

        public void GoToComeGoPage()
        {
            GoToPage("presence");
        }

        public void GoToGalleryPage()
        {
            GoToPage("gallery");
        }

        public void GoToGroupsPage()
        {
            GoToPage("groups");
        }

        public void GoToPersonalDataPage()
        {
            GoToPage("personal_reference_data");
        }

        public void GoToNotificationSettingsPage()
        {
            // Notification settings open as a separate activity instead of a tab.
            Intent intent = SettingsOverviewActivity.NewIntent(this);
            StartActivity(intent);
        }

        public void GoToFilesPage()
        {
            GoToPage("documents");
        }

        public void GoToContactsPage()
        {
            GoToPage("contacts");
        }

        /// <summary>
        /// If the module is one of the visible bottom items, it is clicked like a user tap.
        /// Otherwise a synthetic item goes through the normal click path, using the module id if
        /// the main bottom items contain it and "overview" if not.
        /// </summary>
        private void GoToPage(string moduleType)
        {
            if (_bottomNavigationView.HasModuleInBottomViews(moduleType))
            {
                _bottomNavigationView.ClickModule(moduleType);
            }
            else
            {
                OnNavigationItemClicked(new BottomNavigationItemDTO()
                {
                    Id = _bottomNavigationView.IsModuleAvailableInMainBottomItems(moduleType) ? moduleType : "overview"
                }).ConfigureAwait(false);
            }
        }

        private AndroidX.Fragment.App.Fragment GetFragmentByModuleType(string type)
        {
            AndroidX.Fragment.App.Fragment result = null;
            switch (type)
            {
                case "overview":
                    result = new OverviewFragment();
                    break;
                case "calendar":
                    result = CalendarFragment.NewInstance();
                    break;
                case "messages":
                    result = new MessagesOverviewFragment();
                    break;
                case "documents":
                    result = new DocumentFragment();
                    break;
                case "gallery":
                    result = GalleryFragment.NewInstance();
                    break;
                case "presence":
                    // Staff get their presence area (activity list, week overview, ...).
                    result = ProfileManager.Instance.IsEmployee() ? new Activities.ActivityList.ComeGoEmployeeFragment() : new ComeGoFragment();
                    break;
                case "personal_reference_data":
                    result = new ViewOtherMasterDataFilteringEntryFragment();
                    break;
                case "contacts":
                    result = new Activities.ContactsList.ContactListOverviewFragment(true);
                    break;
                case "groups":
                    result = new GroupsMenuFragment();
                    break;
            }
            // RetainInstance keeps the fragment object when the host activity is recreated.
            result.RetainInstance = true;
            return result;
        }

        /// <summary>
        /// Load fragment on top of current fragment
        /// </summary>
        /// <param name="type"></param>
        private void LoadFragment(string type)
        {
            // "more-item" is not a pager tab, so it is handled before the TabId lookup.
            if (type.Equals("more-item"))
            {
                AddPopupMore();
                return;
            }

            // Smooth scroll is off, so the pager jumps straight to the tab, which fires
            // OnPageSelected in the listener below.
            _viewPager.SetCurrentItem(_tabBarItems.FindIndex(x => x.TabId == type), false);
            EnableMessageSplitViewIfTablet(type);
        }

        private void EnableMessageSplitViewIfTablet(string type)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (ShouldUseSplitViewLayout())
                {
                    FrameLayout messageSplitViewFrame = FindViewById<FrameLayout>(Resource.Id.tablet_maintPage_frame_messageThread);
                    // The thread frame is visible only while the messages tab is current, so the
                    // split view shows only next to the messages overview.
                    messageSplitViewFrame.Visibility = type == "messages" ? ViewStates.Visible : ViewStates.Gone;
                }
            });
        }

        private AndroidX.Fragment.App.Fragment AddPopupMore()
        {
            return null;
        }

        /// <summary>
        /// Close app when double tap on device back button
        /// </summary>
        private bool CloseAppByDoubleTap()
        {
            DateTime currentTime = DateTime.Now;
            // Example: a press at t=0 long after the last one records t=0 and returns false. A
            // press at t=200 ms is within 300 ms and returns true, which closes the app.
            if (currentTime - _backButtonLastPressedTime > TimeSpan.FromMilliseconds(300))
            {
                _backButtonLastPressedTime = currentTime;
                return false;
            }
            return true;
        }

        public void OnBackButtonPressed()
		{
			IList<AndroidX.Fragment.App.Fragment> fragments = this.SupportFragmentManager.Fragments;

			// Fragments are matched by type name. If the overview's notification list child is
			// visible, back pops the overview's child stack and nothing else happens.
			var overviewFragment = fragments?.LastOrDefault(x => x.GetType().Name == nameof(OverviewFragment));

			if (overviewFragment is not null)
			{
				var overviewChildren = overviewFragment.ChildFragmentManager;

				var postAllNotificationFragment = overviewChildren.Fragments.Where(x => x.GetType().Name == "PostAllNotificationFragment").Any(x => x.IsVisible);

				if (postAllNotificationFragment)
				{
					overviewChildren.PopBackStack();

					return;
				}
			}

			var fragment = fragments?.LastOrDefault();
			if (fragment is not null)
			{
				// Only the newest child of the newest top-level fragment is checked; a navigation
				// fragment there handles back by popping its own stack.
				var lastChildFragmentManager = fragment.ChildFragmentManager.Fragments.ToList().LastOrDefault();

				if (lastChildFragmentManager is AulaNavigationFragment navigationFragment)
				{
					navigationFragment.PopFragment();
				}
                else
                {
                    if (this.CloseAppByDoubleTap())
                    {
                        // The callback is removed before the dispatcher is called again; otherwise
                        // the dispatcher would route the press back to this handler instead of its
                        // default handling, which closes the activity.
                        _backHandler?.Remove();
                        base.OnBackPressedDispatcher.OnBackPressed();
                    }
                }
			}
		}

        public void SetVisibilityForCalendarLandscape(bool isShow)
        {
            if (_bottomNavigationView != null)
            {
                // Hides both the bottom bar and the profile bar when false, giving landscape
                // calendar the full screen, and shows them again when true.
                _bottomNavigationView.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
            }

            if (Profilebar != null)
            {
                Profilebar.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void LoadAppNotificationsOnStart()
        {
            // The badge load runs on a thread pool thread, so the caller is not blocked.
            _ = Task.Run(GetBadgeNotifications);
        }

        public async Task OnUpdateAppNotifications(NotificationType type)
        {
            // Every notification type triggers the same full badge reload; the type is not used.
            await GetBadgeNotifications();
        }

        public void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            _ = Task.Run(GetBadgeNotifications);
        }

        public void UnSubscribeLogoutEvents(object sender)
        {
            // Once the login screen is reached, logout events are no longer handled here, so no
            // logout dialog appears on top of it.
            LoginMessagingCenter.UnsubscribeLogout(this);
            LoginMessagingCenter.UnsubscribeLogoutIfPinCodeView(this);
        }

        public void OnLogoutNeeded(object sender, bool performUnregisterDevice)
        {
            // Unsubscribing first means a second logout event does not open another dialog while
            // this one is shown.
            LoginMessagingCenter.UnsubscribeLogout(this);
            LoginMessagingCenter.UnsubscribeLogoutIfPinCodeView(this);

            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                ConfirmBoxTexts texts = new ConfirmBoxTexts
                {
                    Title = "MOBILE_GENERIC_ERROR_TITLE".Translate(),
                    Description = "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT_WHILE_APP_ACTIVE".Translate(),
                    OKBtnTxt = "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT_WHILE_APP_ACTIVE_OK".Translate(),
                };

                var confirmBoxRes = await CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(texts);

                // Logout runs after the dialog's task completes, whatever the dialog returns. The
                // flag from the event decides whether the device is unregistered too.
                await Droid.Utils.ProfileUtils.Logout(this, false, performUnregisterDevice);
            });
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The result goes to MAUI's platform layer so that permission requests made through
            // MAUI APIs complete, then to the base class.
            Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Tracks the page shown before each selection in _currentPosition, which starts at 0, the
        /// page the pager opens on.
        /// </summary>
        private class MainActivityOnPageChangedListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            private MainActivity _mainActivity;
            private int _currentPosition;

            public MainActivityOnPageChangedListener(MainActivity mainActivity)
            {
                _mainActivity = mainActivity;
            }

            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public void OnPageScrollStateChanged(int state)
            {
            }

            public void OnPageSelected(int position)
            {
                // The outgoing page gets OnTabChange if it implements ITabChange, then the
                // navigated-out and pause hooks of whichever base type it has.
                var currentPageFragment = _mainActivity._tabBarItems[_currentPosition].Fragment?.Value;
                if (currentPageFragment is ITabChange tabChange)
                {
                    tabChange.OnTabChange();
                }

                if (currentPageFragment is AulaBaseFragment aulaBaseFragment)
                {
                    aulaBaseFragment.OnMainModuleNavigatedOut();
                    aulaBaseFragment.OnMainModulePause();
                }

                if (currentPageFragment is AulaBaseListFragment aulaBaseListFragment)
                {
                    aulaBaseListFragment.OnMainModuleNavigatedOut();
                    aulaBaseListFragment.OnMainModulePause();
                }

                MainActivity.ACTIVE_MODULE = _mainActivity._tabBarItems[position].TabId;
                var newFragment = _mainActivity._tabBarItems[position].Fragment?.Value;

                // ACTIVE_MODULE is already the new tab id here. Every tab's fragment value is
                // read, and each AulaBaseFragment among them is told which module is now active.
                _mainActivity._tabBarItems.Select(item => item.Fragment?.Value).OfType<AulaBaseFragment>().ForEach(frag => frag.OnModuleChange(ACTIVE_MODULE));

                // Example: going from page 0 to page 2, page 0 was paused above and page 2 now
                // gets resume and then navigated-in. Position 2 is then stored as the outgoing
                // page for the next selection.
                if (newFragment is AulaBaseFragment aulaBaseFragmentNew)
                {
                    aulaBaseFragmentNew.OnMainModuleResume();
                    aulaBaseFragmentNew.OnMainModuleNavigatedIn();
                }

                if (newFragment is AulaBaseListFragment aulaBaseListFragmentNew)
                {
                    aulaBaseListFragmentNew.OnMainModuleResume();
                    aulaBaseListFragmentNew.OnMainModuleNavigatedIn();
                }

                _currentPosition = position;
            }
        }
    }
}
