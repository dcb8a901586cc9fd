/*
 * Shows post notifications in a full-screen RecyclerView and decides what each tap does. OnCreate
 * builds the toolbar and wires the adapter's events. UpdateListNotification fills the list by
 * fetching the post-list view model from NotificationDataManager and passing its
 * PostNotificationList to the adapter. It runs on load, on notification update and delete
 * callbacks, and after most deletions. Both adapter events end in BaseNotificationOnClick, which
 * picks one action per notification kind, and all deletions go through the _notificationPostList
 * field that only UpdateListNotification sets.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Common.Interfaces;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Activities.UserProfile.GeneralTerms;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.Notifications;
using TellaRa.Exceptions;
using TellaRa.Models.Common;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.ViewModels.Overview;
using CommonServiceLocator;
using Java.Lang;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.Activities.Overview
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotating the device
    /// or toggling the keyboard does not recreate it or reload the list.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Theme = "@style/AulaDetailsPageMaterialTheme",
        WindowSoftInputMode = SoftInput.AdjustResize, Exported = false)]
    public class PostsAllNotificationActivity : AulaBaseAppCompatActivity, IAulaNotificationHandler
    {
        private RecyclerView _lvNotifications;
        private CalendarNotificationAdapter _notificationListAdapter;

        /// <summary>
        /// Null until the first UpdateListNotification completes; replaced by a freshly fetched
        /// model on every reload.
        /// </summary>
        private NotificationPostListViewModel _notificationPostList;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private Button _btEditToolbar;

        public static Intent NewIntent(Context context)
        {
            return new Intent(context, typeof(PostsAllNotificationActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {

            // Window features must be requested before SetContentView adds content, so this stays
            // ahead of the layout inflation below.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.Fullscreen);

            base.OnCreate(savedInstanceState);
            // When State reports IsDestroyed, setup stops here and every view field stays null.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            SetContentView(Resource.Layout.activity_posts_all_notification);

            CreateView();
            InitNotificationRecyclerView();
        }

        public void CreateView()
        {
            _lvNotifications = FindViewById<RecyclerView>(Resource.Id.rv_notifications);
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.AulaGrey);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tv_toolbar_title);
            _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.bt_toolbar_edit);
            // Invisible rather than Gone, so the hidden button still reserves its space in the
            // toolbar layout.
            _btEditToolbar.Visibility = ViewStates.Invisible;
            
            // The same string serves as visible title and accessibility description.
            _tvTitleToolbar.Text = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
            _tvTitleToolbar.ContentDescription = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
        }

        public void InitNotificationRecyclerView()
        {
            _lvNotifications.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _notificationListAdapter = new CalendarNotificationAdapter();
            _lvNotifications.SetAdapter(_notificationListAdapter);
            // Row taps and the open/delete action both end up in BaseNotificationOnClick unless
            // the delete handler removes the item directly.
            _notificationListAdapter.ItemClick += OnNotificationItemClicked;
            _notificationListAdapter.OpenOrDeleteClick += OnDeleteItemClicked;
            
            _notificationListAdapter.IsFileScanFailedNotificationInExpandedList = true;
        }

        
        /// <summary>
        /// The fetched model is stored before the continue check, so the field updates even when
        /// the adapter is left untouched. A null PostNotificationList becomes an empty list, which
        /// clears the adapter instead of passing it null.
        /// </summary>
        private async Task UpdateListNotification()
        {
            _notificationPostList = await NotificationDataManager.Instance.GetPostListViewModel();
            
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;
            
            _notificationListAdapter.UpdateData(
                _notificationPostList.PostNotificationList ?? new List<NotificationPostViewModel>());
        }
        /// <summary>
        /// Only NotificationCalendarViewModel items are handled; any other type is ignored. The `is
        /// ... or ...` pattern covers the four categories, and `||` adds the flag checks. Example:
        /// a Messages item is deleted and the list reloaded, while an item matching no category or
        /// flag is routed to BaseNotificationOnClick.
        /// </summary>
        private async void OnDeleteItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel calendarViewModel)
            {
                if (
                    calendarViewModel.NotificationEventTypeCategories is NotificationEventTypeCategories.AlertInvite or 
                        NotificationEventTypeCategories.Messages
                        or NotificationEventTypeCategories.AlertOSOutdated or NotificationEventTypeCategories.AlertSurveyInvite 
                        || calendarViewModel.IsGeneralInformation || calendarViewModel.IsOSOutdated || calendarViewModel.IsSurvey || 
                        calendarViewModel.IsFailedFileScan)
                {
                    await _notificationPostList.DeleteNotificationsFromNotificationList(calendarViewModel);
                    await UpdateListNotification();
                }
                else
                {
                    await BaseNotificationOnClick(calendarViewModel);
                }
            }
        }

        private async void OnNotificationItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel calendarViewModel)
                await BaseNotificationOnClick(calendarViewModel);
        }

        /// <summary>
        /// The checks run in order and the first match returns. An item with
        /// ShouldDeleteNotification set is deleted and the list reloaded even if it is also a
        /// survey or failed-scan item.
        /// </summary>
        private async Task BaseNotificationOnClick(NotificationCalendarViewModel item)
        {
            if (item.ShouldDeleteNotification)
            {
                await _notificationPostList.DeleteNotificationsFromNotificationList(item);
                await UpdateListNotification();
                return;
            }

            if (item.IsFailedFileScan)
            {
                await CalendarNotificationRedirectionHelper.NavigateToFileScanFailedDetailView(this, item);
                return;
            }

            if (item.IsSurvey)
            {
                // The survey item is deleted only inside the callback passed to RedirectToUrl, and
                // the list is then reloaded there.
                item.RedirectToUrl(async () =>
                {
                    await _notificationPostList.DeleteNotificationsFromNotificationList(item);
                    await UpdateListNotification();
                });
                return;
            }

            if (item.IsGeneralInformation)
            {
                // General information is shown as an HTML dialog with only a close button and no
                // title; the notification is not deleted.
                await ServiceLocator.Current
                    .GetInstance<ICrossPlatformDialogService>()
                    .Show(new ConfirmBoxTexts()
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
                await SharedNotificationDetailViewHelper
                    .ShowOutdatedOSDialogIfNeeded();

                return;
            }

            // Deletion-rules info items open the general terms screen and stay in the list.
            if (item is NotificationPostViewModel { IsDeletionRulesInfo: true })
            {
                StartActivity(new Intent(this, typeof(ProfileGeneralTermsActivity)));

                return;
            }

            // Fallback for every other item. The callback passed here deletes the notification but
            // does not reload the list.
            CalendarNotificationRedirectionHelper
                .RedirectToView(this, item, async _ => { await _notificationPostList.DeleteNotificationsFromNotificationList(item); });

            // Deletes without reloading, so the row stays visible until a later
            // UpdateListNotification.
            if (item.IsGoToEventAndDeleteNotification)
                await _notificationPostList.DeleteNotificationsFromNotificationList(item);
        }

        /// <summary>
        /// Every notification type triggers the same reload, posted to the main thread because the
        /// adapter is updated there. The returned task completes at once, without waiting for the
        /// reload.
        /// </summary>
        public Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            ThreadingUtils.ExecuteOnMainThread(async () => await UpdateListNotification());
            return Task.CompletedTask;
        }

        /// <summary>
        /// An async void method, so callers cannot await the load or observe its exceptions.
        /// </summary>
        public async void LoadAppNotificationsOnStart()
        {
            await UpdateListNotification();
        }

        /// <summary>
        /// The sender and change arguments are not used; any deletion message causes a full reload
        /// on the main thread.
        /// </summary>
        public void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            ThreadingUtils.ExecuteOnMainThread(async () => await UpdateListNotification());
        }
    }
}
