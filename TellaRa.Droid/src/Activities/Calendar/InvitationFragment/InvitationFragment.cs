using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.Droid.Activities.Calendar.InvitationFragment
{
    /// <summary>
    /// Notifications tab of the calendar: the calendar alerts (invitations, changes, lessons,
    /// vacation requests), reloaded each time the tab is shown. A tap opens what the alert is
    /// about; the close icon only deletes alerts that need no answer.
    /// </summary>
    public class InvitationFragment : AulaBaseFragment
    {
        private NotificationCalendarListViewModel _notificationListViewModel = new NotificationCalendarListViewModel();
        private readonly CalendarNotificationAdapter _adapter = new CalendarNotificationAdapter();
        private TextView _tvNoData;

        public static InvitationFragment GetInstance() => new InvitationFragment();

        protected override string MainModuleType => "calendar";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_invitation, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _tvNoData = view.FindViewById<TextView>(Resource.Id.tvNoData);
            _tvNoData.Text = NotificationCalendarListViewModel.NO_NOTIFICATION_TEXT;
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.lv_notifications);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            recyclerView.SetAdapter(_adapter);
            _adapter.ItemClick += OnNotificationItemClicked;
            _adapter.OpenOrDeleteClick += OnDeleteItemClicked;
        }

        public override async void OnResume()
        {
            base.OnResume();
            await UpdateListNotification();
        }

        private async Task UpdateListNotification()
        {
            _notificationListViewModel = await NotificationDataManager.Instance.GetCalendarViewModel(null);
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            var notifications = _notificationListViewModel.AllAlertNotifications;
            _adapter.UpdateData(notifications);
            _tvNoData.Visibility = notifications.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private async void OnDeleteItemClicked(BaseNotificationViewModel item)
        {
            if (item is not NotificationCalendarViewModel notification)
            {
                return;
            }

            // Alerts that need no answer are only deleted; the others are handled like a tap.
            if (notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite ||
                notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher ||
                notification.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross ||
                notification.IsSurvey)
            {
                await _notificationListViewModel.DeleteNotificationsFromNotificationList(notification);
                await UpdateListNotification();
            }
            else
            {
                await OnNotificationClicked(notification);
            }
        }

        private async void OnNotificationItemClicked(BaseNotificationViewModel item)
        {
            if (item is NotificationCalendarViewModel notification)
            {
                await OnNotificationClicked(notification);
            }
        }

        private async Task OnNotificationClicked(NotificationCalendarViewModel item)
        {
            if (item.ShouldDeleteNotification)
            {
                await _notificationListViewModel.DeleteNotificationsFromNotificationList(item);
                await UpdateListNotification();
                return;
            }

            if (item.IsSurvey)
            {
                item.RedirectToUrl(async () =>
                {
                    await _notificationListViewModel.DeleteNotificationsFromNotificationList(item);
                    await UpdateListNotification();
                });
                return;
            }

            CalendarNotificationRedirectionHelper.RedirectToView(Context, item, async _ =>
            {
                await _notificationListViewModel.DeleteNotificationsFromNotificationList(item);
            });

            if (item.IsGoToEventAndDeleteNotification)
            {
                await _notificationListViewModel.DeleteNotificationsFromNotificationList(item);
            }
        }
    }
}
