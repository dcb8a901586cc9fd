/*
 * Shows calendar alert notifications in a list, either every alert or only those of one event, and
 * lets the user open or delete each one. Callers build the intent with one of the NewIntent
 * overloads, which park a fragment or event id in static fields. OnCreate moves those values into
 * instance fields and clears the statics, so they reach only the next created instance. Every
 * refresh goes through UpdateListNotification, which fetches a fresh list view model and pushes
 * its alerts into the adapter. Refreshes follow deletions and the notification-handler callbacks,
 * and item taps are routed either to deletion or to a redirect.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Activities.Partials;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using System;
using System.Threading.Tasks;
using TellaRa.Droid.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Enums.Notifications;
using TellaRa.Droid.Activities.Common.BaseActivities;

namespace TellaRa.Droid.Activities.Calendar.Event.Notifications
{
    /// <summary>
    /// Listing these configuration changes makes Android hand them to the running activity instead
    /// of recreating it, so a rotation keeps the fragment and event id already taken from the
    /// statics.
    /// </summary>
    [Android.App.Activity(Label = "Notifikationer", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, WindowSoftInputMode = SoftInput.StateHidden)]
    public class AllNotificationActivity : AulaBaseAppCompatActivity, IAulaNotificationHandler
    {
        RecyclerView _lvNotifications;
        CalendarNotificationAdapter _notificationListAdapter;
        /// <summary>
        /// Replaced wholesale by each refresh, so deletions always act on the most recently fetched
        /// instance.
        /// </summary>
        public NotificationCalendarListViewModel NotificationListViewModel;

        Toolbar _toolbar;
        TextView _tvTitleToolbar;
        Button _btEditToolbar;

        CalendarFragment _fragment;
        /// <summary>
        /// Static handoff slots, filled by NewIntent and consumed once by OnCreate.
        /// </summary>
        static CalendarFragment _staticFragment;
        static long? _staticEventId;
        long? _eventId;

        public static Intent NewIntent(CalendarFragment fragment)
        {
            var intent = new Intent(fragment.Context, typeof(AllNotificationActivity));
            // Only the fragment is set here; any pending event id is left as it is.
            _staticFragment = fragment;
            return intent;
        }

        public static Intent NewIntent(Android.App.Activity activity)
        {
            var intent = new Intent(activity, typeof(AllNotificationActivity));
            _staticFragment = null;
            return intent;
        }

        public static Intent NewIntent(Android.App.Activity activity, long eventId)
        {
            // Set before delegating, because the delegated overload clears only the fragment slot.
            _staticEventId = eventId;
            return NewIntent(activity);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before content is added, so these calls come
            // before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.Fullscreen);

            base.OnCreate(savedInstanceState);

            // Returning here skips consuming the static fragment and event id, so they remain for
            // the next instance.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            _fragment = _staticFragment;
            _staticFragment = null;

            _eventId = _staticEventId;
            _staticEventId = null;

#pragma warning disable CS0618 // Type or member is obsolete
            SetContentView(Resource.Layout.PageNotification);
#pragma warning restore CS0618 // Type or member is obsolete
            // An empty placeholder until the first refresh replaces it.
            NotificationListViewModel = new NotificationCalendarListViewModel();
            CreateView();
            InitNotificationRecyclerView();
        }

        public void CreateView()
        {
            _lvNotifications = FindViewById<RecyclerView>(Resource.Id.lv_notifications);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_all_notification);

            _toolbar.SetBackgroundResource(Resource.Color.aula_header);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar_all_notification);
            _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.bt_edit_toolbar_all_notification);

            // Invisible rather than Gone, so the button still takes its space in the toolbar.
            _btEditToolbar.Visibility = ViewStates.Invisible;

            _tvTitleToolbar.Text = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
            _tvTitleToolbar.ContentDescription = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
        }

        public void InitNotificationRecyclerView()
        {
            _lvNotifications.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _notificationListAdapter = new CalendarNotificationAdapter();

            _lvNotifications.SetAdapter(_notificationListAdapter);

            _notificationListAdapter.ItemClick += OnNotificationItemClicked;
            _notificationListAdapter.OpenOrDeleteClick += OnDeleteItemClicked;
        }

        async Task UpdateListNotification()
        {
            // Passes null to the data manager and always stores the returned instance, even if the
            // check below stops the update.
            NotificationListViewModel = await NotificationDataManager.Instance.GetCalendarViewModel(null);
            // The adapter is touched only when this check passes for the activity after the await.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            // For example, with _eventId 42 only alerts of event 42 are shown; with no event id
            // every alert is listed.
            var list = _eventId.HasValue
                ? NotificationListViewModel.GetAlertNotificationsByEventId(_eventId.Value)
                : NotificationListViewModel.AllAlertNotifications;

            _notificationListAdapter.UpdateData(list);
        }

        async void OnDeleteItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel itemNotificationCalendar)
            {
                // For invite-type alerts and surveys the cross tap deletes the alert and reloads
                // the list; for any other calendar alert it behaves like a normal tap.
                if (itemNotificationCalendar.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite ||
                        itemNotificationCalendar.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher ||
                        itemNotificationCalendar.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross ||
                        itemNotificationCalendar.IsSurvey)
                {
                    //se di required non sono previste azioni onClick dopo un click sull'icona 'X' rappresentativa la cancellazione.
                    await NotificationListViewModel.DeleteNotificationsFromNotificationList(item);
                    await UpdateListNotification();
                }
                else
                {
                    await BaseNotificationOnClick(itemNotificationCalendar);
                }
            }
        }

        async void OnNotificationItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel itemNotificationCalendar)
            {
                await BaseNotificationOnClick(itemNotificationCalendar);
            }
        }

        async Task BaseNotificationOnClick(NotificationCalendarViewModel item)
        {
            // Alerts flagged for deletion are removed and the list is reloaded without any
            // navigation.
            if (item.ShouldDeleteNotification)
            {
                await NotificationListViewModel.DeleteNotificationsFromNotificationList(item);
                await UpdateListNotification();
            }
            else
            {
                if (item.IsSurvey)
                {
                    // Surveys open their URL, and the deletion and reload run in the callback.
                    item.RedirectToUrl(async () =>
                    {
                        await NotificationListViewModel.DeleteNotificationsFromNotificationList(item);
                        await UpdateListNotification();
                    });
                    return;
                }

                // Uses the launching fragment's context when there is one, otherwise this
                // activity. The callback deletes the alert but does not reload the list.
                CalendarNotificationRedirectionHelper.RedirectToView(_fragment?.Context ?? this, item, async _ =>
                {
                    await NotificationListViewModel.DeleteNotificationsFromNotificationList(item);
                });

                // These alerts are deleted right after the redirect is started, without waiting
                // for its callback and without a reload.
                if (item.IsGoToEventAndDeleteNotification)
                {
                    await NotificationListViewModel.DeleteNotificationsFromNotificationList(item);
                }
            }
        }

        public Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            // The reload is scheduled on the main thread and the completed task is returned at
            // once, so the caller does not wait for the list to refresh.
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                await UpdateListNotification();
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// async void, so the caller cannot await the load or observe its exceptions.
        /// </summary>
        public async void LoadAppNotificationsOnStart()
        {
            await UpdateListNotification();
        }

        public void OnDeleteAppNotifications(object sender,
            NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            // Any deletion event reloads the whole list on the main thread; the sender and
            // arguments are not inspected.
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                await UpdateListNotification();
            });
        }
    }
}
