/*
 * Shows come-and-go alert notifications in a full-screen list, narrowed to one event when the
 * launching intent carries an event id in Data. OnCreate only builds the toolbar and the
 * RecyclerView. The rows are filled by UpdateListNotification, which runs from the
 * IAulaNotificationHandler methods and after item actions. It fetches the view model from
 * NotificationDataManager, keeps it in _notificationComeGoList, and passes the chosen subset to
 * the adapter on the main thread. Item clicks and open-or-delete clicks share one handler, which
 * deletes the notification, opens a survey URL, or redirects to the event, depending on the
 * notification's own flags.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.ComeGo;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Notification;
using Plugin.SecureStorage;
using AndroidX.SwipeRefreshLayout.Widget;
using I18NPortable;
using TellaRa.Enums.ComeGo;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Services.Singleton;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGo
{
	[Activity(Label = "Notifikationer",
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout,
		Theme = "@style/AulaDetailsPageMaterialTheme",
		WindowSoftInputMode = SoftInput.StateHidden,
		Exported = false)]
	public class ComeGoAllNotificationActivity : AulaBaseAppCompatActivity<long?>, IAulaNotificationHandler
	{
		RecyclerView _lvNotifications;
		CalendarNotificationAdapter _notificationListAdapter;
		public NotificationComeGoListViewModel NotificationListViewModel;
		/// <summary>
		/// Set by each UpdateListNotification call; the click handler deletes through this
		/// instance, so item actions depend on a fetch having completed first.
		/// </summary>
		private NotificationComeGoListViewModel _notificationComeGoList;
		private Toolbar _toolbar;
		private TextView _tvTitleToolbar;
		private Button _btEditToolbar;
		/// <summary>
		/// Optional event filter copied from the intent Data; when it has no value, every
		/// come-and-go alert notification is listed.
		/// </summary>
		private long? _eventId;

		public static Intent NewIntent(Context context) => new Intent(context, typeof(ComeGoAllNotificationActivity));

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Window features are requested before base.OnCreate and SetContentView, because
			// Android rejects feature requests once content has been added.
			RequestWindowFeature(WindowFeatures.NoTitle);
			Window.AddFlags(WindowManagerFlags.Fullscreen);
			base.OnCreate(savedInstanceState);
			// When the base state check reports the app as destroyed, setup stops here, before the
			// layout or any view lookup.
			if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
			{
				return;
			}
			SetContentView(Resource.Layout.item_base_event_list);

			NotificationListViewModel = new NotificationComeGoListViewModel();

			_eventId = Data;

			// CreateView has to run first because InitNotificationRecyclerView uses
			// _lvNotifications, which is looked up there.
			CreateView();
			InitNotificationRecyclerView();
		}

		public void CreateView()
		{
			_lvNotifications = FindViewById<RecyclerView>(Resource.Id.acitivity_sub_page_event_notification_list);

			_toolbar = FindViewById<Toolbar>(Resource.Id.activity_aula_submodulepage);
			_toolbar.SetBackgroundResource(Resource.Color.app_purple_background_light);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayShowTitleEnabled(false);

			_tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.subpage_toolbar_text);
			_btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.subpage_toolbar_edit_button);

			// Invisible rather than Gone keeps the button's space in the toolbar layout.
			_btEditToolbar.Visibility = ViewStates.Invisible;

			_tvTitleToolbar.Text = "NOTIFICATION_AND_INVITATION".Translate();
			_tvTitleToolbar.ContentDescription = "NOTIFICATION_AND_INVITATION".Translate();
		}

		public void InitNotificationRecyclerView()
		{
			_lvNotifications.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));

			_notificationListAdapter = new CalendarNotificationAdapter();
			_lvNotifications.SetAdapter(_notificationListAdapter);

			// Both adapter events lead to the same handler; the notification's
			// ShouldDeleteNotification, IsSurvey and IsGoToEventAndDeleteNotification flags decide
			// what happens.
			_notificationListAdapter.ItemClick += OnNotificationItemClicked;
			_notificationListAdapter.OpenOrDeleteClick += OnNotificationItemClicked;
		}

		private async Task UpdateListNotification()
		{

			_notificationComeGoList = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel();

			// The list fetch is awaited first; when CheckIfShouldContinue returns false for this
			// activity, the adapter is left untouched.
			if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;


			ThreadingUtils.ExecuteOnMainThread(() =>
			{
				// For example, with _eventId = 42 only the alerts returned for event 42 are shown;
				// with no id, AllComeGoAlertNotifications is used unchanged.
				var listNotifications = _eventId.HasValue
					? _notificationComeGoList.GetComeGoAlertNotificationsByEventId(_eventId.Value)
					: _notificationComeGoList.AllComeGoAlertNotifications;
				_notificationListAdapter.UpdateData(listNotifications);
			});
		}

		private async void OnNotificationItemClicked(BaseNotificationViewModel item)
		{
			if (item is NotificationCalendarViewModel notification)
			{
				// Delete requests remove the notification and then reload the list, so the row
				// disappears only after the data manager has been asked again.
				if (notification.ShouldDeleteNotification)
				{
					await _notificationComeGoList.DeleteNotificationsFromNotificationList(notification);
					await UpdateListNotification();
				}
				else
				{
					if (notification.IsSurvey)
					{
						// For surveys, the delete and reload run in the callback handed to
						// RedirectToUrl, so their timing follows that call rather than this click.
						notification.RedirectToUrl(async () =>
						{
							await _notificationComeGoList.DeleteNotificationsFromNotificationList(notification);
							await UpdateListNotification();
						});
						return;
					}
					else
					{

						CalendarNotificationRedirectionHelper.RedirectToView(this, notification);
						// This deletion is not followed by a list reload in this method; the
						// activity has already been asked to open the event view.
						if (notification.IsGoToEventAndDeleteNotification)
							await _notificationComeGoList.DeleteNotificationsFromNotificationList(notification);

					}
				}
			}
		}

		public async Task OnUpdateAppNotifications(NotificationType notificationType)
		{
			await UpdateListNotification();
		}

		public async void LoadAppNotificationsOnStart()
		{
			await UpdateListNotification();
		}

		public void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
		{
			// The reload is posted to the main thread; UpdateListNotification still dispatches its
			// adapter update through ThreadingUtils on its own.
			ThreadingUtils.ExecuteOnMainThread(async () =>
			{
				await UpdateListNotification();
			});
		}
	}
}
