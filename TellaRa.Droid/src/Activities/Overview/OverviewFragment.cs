/*
 * Shows a single-tab posts pager under a notification section filled from NotificationDataManager.
 * OnViewCreated builds the pager and the notification list, then subscribes to
 * DelegateAccessManager so each delegate-access change reloads notifications; OnDestroyView drops
 * that subscription. DisplayNotifications is the one refresh path, reached from that subscription
 * and from the public notification entry points: it loads the post notification view model, keeps
 * it in NotificationPostListViewModel and redraws the section on the main thread. Row taps either
 * delete a notification through DeleteNotificationsFromNotificationList, which works on that
 * stored view model, or open a screen, dialog or link chosen by the notification's flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.ViewPager.Widget;

using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Posts;
using TellaRa.Droid.Activities.UserProfile.GeneralTerms;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Enums.Notifications;
using TellaRa.Plugins.LifeCycleInterceptor;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.ViewModels.Overview;

using CommonServiceLocator;


using Java.Lang;

using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;
using I18NPortable;

namespace TellaRa.Droid.Activities.Overview
{
    public class OverviewFragment : AulaBaseFragment, IAulaNotificationHandler, IResignDelegateAccess
    {
        private TextView _tvSeeAll;
        private TextView _tvNotificationTitle;
        private OverviewPageViewModel _overviewPageViewModel;
        /// <summary>
        /// Filled in InitTabLayoutAndViewPager and walked by OnModuleChange, so a module change has
        /// to arrive after the view has been created.
        /// </summary>
        private List<TabBarItem> _tabBarItems;
        private PostListViewWithFilterFragment _postListViewWithFilterFragment;
        private ViewPager _overviewPager;
        private AulaTabLayout _tabLayout;
        private AulaFragmentViewPagerAdapter _overviewAdapter;
        private LinearLayout _below3NotificationListContainer;
        private LinearLayout _allNotificationContainer;
        private NotificationBadgeLayout _notificationBadgeLayout;
        private AndroidX.RecyclerView.Widget.RecyclerView _notificationListRecyclerView;
        private TellaRa.Droid.Activities.Partials.CalendarNotificationAdapter _topNotificationListAdapter;
        private LinearLayout _notificationSection;
        protected override string MainModuleType => "overview";
        private ImageView _ivSeeAllArrow;
        /// <summary>
        /// Assigned by each DisplayNotifications call and read later by the badge update and by
        /// every deletion, so those depend on a refresh having run first.
        /// </summary>
        private NotificationPostListViewModel NotificationPostListViewModel { get; set; }
        public bool ShouldResignDelegateAccess => true;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.activity_overview, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Created again on each view creation; in this fragment it is read only for
            // ShowTabBar.
            _overviewPageViewModel = new OverviewPageViewModel();

            InitTabLayoutAndViewPager(view);
            InitTopNotificationsView(view);

            // Every delegate-access change triggers a full notification reload; the subscription
            // is keyed by this fragment and removed in OnDestroyView, which keeps it tied to the
            // view's lifetime.
            DelegateAccessManager.Instance.SubscribeChange(this, async sender
                => await DisplayNotifications());
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            DelegateAccessManager.Instance.Unsubscribe(this);
        }

        private void InitTabLayoutAndViewPager(View view)
        {
            _overviewPager = view.FindViewById<ViewPager>(Resource.Id.aula_fragmentOverview_viewPager);
            _tabLayout = view.FindViewById<AulaTabLayout>(Resource.Id.aula_fragmentOverview_tabLayout);

            // The pages are child fragments, so they belong to this fragment's
            // ChildFragmentManager and follow its lifecycle.
            _overviewAdapter = new AulaFragmentViewPagerAdapter(ChildFragmentManager);
            _overviewPager.Adapter = _overviewAdapter;
            _tabLayout?.SetupWithViewPager(_overviewPager);

            _tabBarItems = new List<TabBarItem>();
            _postListViewWithFilterFragment = new PostListViewWithFilterFragment();
            // The Lazy returns the instance created just above, so Fragment.Value and
            // _postListViewWithFilterFragment are the same object.
            _tabBarItems.Add(new TabBarItem { Text = "POSTS_PAGETITLE".Translate(), Fragment = new Lazy<AndroidX.Fragment.App.Fragment>(() => _postListViewWithFilterFragment) });
            _overviewPager.OffscreenPageLimit = 1;

            // The adapter receives the tab list only after it has been filled, so the pager starts
            // with the posts tab.
            _overviewAdapter.UpdateListTab(_tabBarItems);
            _tabLayout.Visibility = _overviewPageViewModel.ShowTabBar ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Forwards the module change to every tab fragment that is an AulaBaseFragment. Reading
        /// Fragment.Value builds a lazy fragment that does not exist yet, and OfType drops null
        /// fragments.
        /// </summary>
        public override void OnModuleChange(string module)
        {
            base.OnModuleChange(module);

            _tabBarItems.Select(item => item.Fragment?.Value)
                .OfType<AulaBaseFragment>()
                .ForEach(frag => frag.OnModuleChange(module));
        }

        private void InitTopNotificationsView(View view)
        {
            _notificationBadgeLayout = view.FindViewById<NotificationBadgeLayout>(Resource.Id.aula_notificationBadge);
            _tvNotificationTitle = view.FindViewById<TextView>(Resource.Id.aula_TopNotificationTitle);
            _tvSeeAll = view.FindViewById<TextView>(Resource.Id.aula_SeeAll);
            _tvNotificationTitle.Text = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
            _tvSeeAll.Text = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_SEE_ALL_BUTTON_TEXT;
            _ivSeeAllArrow = view.FindViewById<ImageView>(Resource.Id.aula_IvSeeAllArrow);
            _notificationSection = view.FindViewById<LinearLayout>(Resource.Id.aula_notification_section);
            _below3NotificationListContainer = view.FindViewById<LinearLayout>(Resource.Id.aula_below3NotificationsContainer);
            _allNotificationContainer = view.FindViewById<LinearLayout>(Resource.Id.aula_moreThan3NotificationsContainer);
            _notificationListRecyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.aula_RecyclerViewTopNotification);

            // This call runs after the lookups because it uses _notificationListRecyclerView.
            InitNotificationRecyclerView();
        }

        /// <summary>
        /// Restyles the container used for more than two notifications: the background is always
        /// yellow, and when the flag is true there is a 2-unit red border, red title and see-all
        /// text, a red arrow tint and the badge's alternate style; otherwise there is no border and
        /// the text is black. The caller passes true when any listed notification has
        /// NotificationArea.Posts.
        /// </summary>
        private void UpdateAllNotificationContainerStyles(bool hasFileScanFailedNotifications)
        {
            _allNotificationContainer.StyleBackground(new TellaRa.Droid.Utils.ViewExtension.ViewStyleConfig
            {
                BackgroundColorId = Resource.Color.yellow,
                BorderWidth = hasFileScanFailedNotifications ? 2 : 0,
                BorderColorId = Resource.Color.red,
                CornerRadius = 0
            });


            _tvNotificationTitle.SetTextColor(ColorUtils.GetColor(Activity, hasFileScanFailedNotifications ? Resource.Color.red : Resource.Color.black));
            _tvSeeAll.SetTextColor(ColorUtils.GetColor(Activity, hasFileScanFailedNotifications ? Resource.Color.red : Resource.Color.black));
            _ivSeeAllArrow.ImageTintList = ColorUtils.GetColorList(Activity, hasFileScanFailedNotifications ? Resource.Color.red : Resource.Color.black);

            _notificationBadgeLayout.UpdateNotificationBadgeStyles(hasFileScanFailedNotifications);
        }

        private void InitNotificationRecyclerView()
        {
            _notificationListRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Activity));
            _topNotificationListAdapter = new TellaRa.Droid.Activities.Partials.CalendarNotificationAdapter();
            _topNotificationListAdapter.EnableNoItemCell = false;
            _notificationListRecyclerView.SetAdapter(_topNotificationListAdapter);

            // Row taps go to OnTopNotificationItemClick, and the row's open-or-delete control goes
            // to OnDeleteItemClicked.
            _topNotificationListAdapter.ItemClick += OnTopNotificationItemClick;
            _topNotificationListAdapter.OpenOrDeleteClick += OnDeleteItemClicked;
        }

        /// <summary>
        /// Loads the post notifications, checks after each await that the fragment can still
        /// continue, and then redraws the section on the main thread.
        /// </summary>
        private async Task DisplayNotifications()
        {
            NotificationPostListViewModel = await NotificationDataManager.Instance.GetPostListViewModel();
            // The view model is stored before this check, so a refresh that stops here still
            // leaves NotificationPostListViewModel current for later deletions.
            if (!this.CheckIfShouldContinue())
            {
                return;
            }

            // Awaited before the redraw; the returned badge view model is not read in this method.
            await NotificationDataManager.Instance.GetBadgeViewModelFromAllModules();

            // Views are changed only inside this main-thread callback, because the awaits above
            // may resume on another thread.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Checked again here: the fragment may have left its activity during the second
                // await, e.g. when the pager dropped the page.
                if (!this.CheckIfShouldContinue())
                {
                    return;
                }

                // A null view model, a null list and an empty list all take the else branch, which
                // hides the whole section.
                if (NotificationPostListViewModel?.PostNotificationList?.Any() ?? false)
                {
                    _notificationSection.SetVisibility(true);
                    List<NotificationPostViewModel> notificationItemViewModels = NotificationPostListViewModel.PostNotificationList;
                    // Example: with 2 notifications the small container is shown and the adapter
                    // gets both. With 5, the large container is shown, the adapter gets all 5, and
                    // clicking the container opens the full list.
                    bool shouldShow2Notification = notificationItemViewModels.Count <= 2;

                    _below3NotificationListContainer.SetVisibility(shouldShow2Notification);
                    _allNotificationContainer.SetVisibility(!shouldShow2Notification);

                    if (shouldShow2Notification)
                    {
                        _topNotificationListAdapter.UpdateData(NotificationPostListViewModel.PostNotificationList.Take(2).ToList());
                    }
                    else
                    {
                        _topNotificationListAdapter.UpdateData(NotificationPostListViewModel?.PostNotificationList ?? new List<NotificationPostViewModel>());
                        // Removing the handler before adding it keeps exactly one handler, even
                        // though DisplayNotifications runs many times on the same view.
                        _allNotificationContainer.Click -= OnTopNotificationContainerClick;
                        _allNotificationContainer.Click += OnTopNotificationContainerClick;
                        UpdateAllNotificationContainerStyles(notificationItemViewModels.Any(post => post.NotificationArea == NotificationArea.Posts));
                    }
                }
                else
                {
                    _below3NotificationListContainer.Visibility = ViewStates.Gone;
                    _allNotificationContainer.Visibility = ViewStates.Gone;
                    _notificationSection.Visibility = ViewStates.Gone;
                    // Clearing the adapter stops old rows from showing again if the section
                    // becomes visible later.
                    _topNotificationListAdapter.UpdateData(new List<NotificationPostViewModel>());
                }

                UpdateLayoutNotification();
            });
        }

        private void UpdateLayoutNotification()
        {
            // The badge counts the whole PostNotificationList, not only the rows that are shown.
            _notificationBadgeLayout.SetBadgeValue(NotificationPostListViewModel.PostNotificationList.Count);
        }

        private void OnTopNotificationContainerClick(object sender, EventArgs e)
        {
            Intent intent = PostsAllNotificationActivity.NewIntent(Context);
            StartActivity(intent);
        }

        /// <summary>
        /// Handles the open-or-delete control. Alert invites, messages, posts, substitute-teacher
        /// invites, general information, outdated-OS, survey and failed-file-scan notifications are
        /// deleted at once; any other calendar notification is handled like a normal tap. Items
        /// that are not NotificationCalendarViewModel are ignored.
        /// </summary>
        private async void OnDeleteItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                if (notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite 
                    || notification.NotificationEventTypeCategories == NotificationEventTypeCategories.Messages || notification.NotificationEventTypeCategories == NotificationEventTypeCategories.Posts || notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher || notification.IsGeneralInformation || notification.IsOSOutdated || notification.IsSurvey||notification.IsFailedFileScan)
                {
                    await DeleteNotificationsFromNotificationList(notification);
                    // The deletion awaits, so the fragment may be gone when it resumes; the row is
                    // removed only if CheckIfShouldContinue still passes.
                    if (!this.CheckIfShouldContinue())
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

        /// <summary>
        /// Taps on items that are not NotificationCalendarViewModel do nothing.
        /// </summary>
        private async void OnTopNotificationItemClick(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                await BaseNotificationOnClick(notification);
            }
        }

        /// <summary>
        /// Decides what a tap does. ShouldDeleteNotification is tested before everything else.
        /// Otherwise the flags are tested in a fixed order and the first match returns, so an item
        /// with both IsSurvey and IsGeneralInformation takes the survey path. Anything that matches
        /// none of them goes to the generic redirection at the end.
        /// </summary>
        private async Task BaseNotificationOnClick(NotificationCalendarViewModel item)
        {
            if (item.ShouldDeleteNotification)
            {
                await DeleteNotificationsFromNotificationList(item);
                if (!this.CheckIfShouldContinue())
                {
                    return;
                }
                _topNotificationListAdapter?.RemoveItem(item);
            }
            else
            {
                if (item.IsFailedFileScan)
                {
                    await CalendarNotificationRedirectionHelper.NavigateToFileScanFailedDetailView(Activity, item);
                    return;
                }

                if (item.IsSurvey)
                {
                    // Deletion is put off until the callback given to RedirectToUrl runs, and the
                    // row is removed there only if the fragment can still continue.
                    item.RedirectToUrl(
                        async () =>
                        {
                            await DeleteNotificationsFromNotificationList(item);
                            if (!this.CheckIfShouldContinue())
                            {
                                return;
                            }
                            _topNotificationListAdapter?.RemoveItem(item);
                        });
                    return;
                }

                if (item.IsGeneralInformation)
                {
                    // Shows the notification's HTML content in a dialog that has a logo and a
                    // close button, with no title and no confirm box.
                    await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new TellaRa.Models.Common.ConfirmBoxTexts
                    {
                        Description = item.Content.Html,
                        Title = string.Empty,
                        IsHtmlText = true,
                        ShowCloseButton = true,
                        ShowConfirmBox = false,
                        OKBtnTxt = null,
                        ShowLogo = true
                    });
                    return;
                }

                if (item.IsOSOutdated)
                {
                    await SharedNotificationDetailViewHelper.ShowOutdatedOSDialogIfNeeded();
                    return;
                }

                // Applies only when the item is also a NotificationPostViewModel that has
                // IsDeletionRulesInfo set.
                if (item is NotificationPostViewModel post && post.IsDeletionRulesInfo)
                {
                    StartActivity(new Intent(Context, typeof(ProfileGeneralTermsActivity)));
                    return;
                }

                // The redirect helper gets a callback that deletes the notification; an item
                // flagged IsGoToEventAndDeleteNotification is also deleted right after the
                // redirect call.
                CalendarNotificationRedirectionHelper.RedirectToView(Context, item, async _ => await DeleteNotificationsFromNotificationList(item));

                if (item.IsGoToEventAndDeleteNotification)
                {
                    await DeleteNotificationsFromNotificationList(item);
                }
            }
        }

        /// <summary>
        /// Removes the notification from the stored post list view model first, then from the
        /// calendar and come-go view models; if NotificationDataManager returns null for either of
        /// those, that step is skipped.
        /// </summary>
        private async Task DeleteNotificationsFromNotificationList(NotificationCalendarViewModel item)
        {
            await NotificationPostListViewModel.DeleteNotificationsFromNotificationList(item);
            
            var calendarModel = await NotificationDataManager.Instance.GetCalendarViewModel(null);
            calendarModel?.DeleteNotificationsFromNotificationList(item);

            var notificationComeGoListViewModel = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(null);
            notificationComeGoListViewModel?.DeleteNotificationsFromNotificationList(item);
        }

        /// <summary>
        /// Returns the refresh task so the caller can await it.
        /// </summary>
        public Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            return DisplayNotifications();
        }

        /// <summary>
        /// Runs the same refresh as an async void call, so the caller cannot await it or see when
        /// it finishes.
        /// </summary>
        public async void LoadAppNotificationsOnStart()
        {
            await DisplayNotifications();
        }

        public async void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            await DisplayNotifications();
        }
    }
}
