/*
 * Connects a host implementing IAulaNotificationHandler to notification change messages. On start
 * the host loads its notifications and is subscribed to notification changes and to profile filter
 * bar messages; on stop both subscriptions are removed, so OnStart and OnStop come in pairs.
 * Incoming changes are routed by type to the host.
 */
using Activity = Android.App.Activity;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Enums.Notifications;
using TellaRa.Utils.MessagingCenter;

namespace TellaRa.Droid.Activities.Common.Processors
{
	public class AulaNotificationHandler : AulaBaseFeatureProcessor
	{
		public AulaNotificationHandler(Activity activity) : base(activity)
		{
		}

		public AulaNotificationHandler(Fragment fragment) : base(fragment)
		{
		}

		public AulaNotificationHandler(ListFragment fragment) : base(fragment)
		{
		}

		/// <summary>
		/// Casts the stored host, checking fragment, activity, then list fragment; the cast throws
		/// InvalidCastException when the host does not implement the interface, which IsResponsible
		/// reports.
		/// </summary>
		public IAulaNotificationHandler Controller
		{
			get
			{
				if (Fragment != null)
				{
					return (IAulaNotificationHandler) Fragment;
				}

				if (Activity != null)
				{
					return (IAulaNotificationHandler) Activity;
				}

				return (IAulaNotificationHandler) ListFragment;
			}
		}

		public override bool IsResponsible()
		{
			if (Fragment != null)
			{
				return Fragment is IAulaNotificationHandler;
			}

			if (Activity != null)
			{
				return Activity is IAulaNotificationHandler;
			}

			return ListFragment is IAulaNotificationHandler;
		}

		public override void OnCreate()
		{
		}

		/// <summary>
		/// A single delete refreshes only the affected notification type, a bulk delete hands the
		/// sender and whole argument to the host, and other change types are ignored.
		/// </summary>
		public void UpdateAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
		{
			if (arg.Type == NotificationMessagingCenter.NotificationChangeType.Delete)
			{
				Controller.OnUpdateAppNotifications(arg.NotificationType);
			}
			else if (arg.Type == NotificationMessagingCenter.NotificationChangeType.BulkDelete)
			{
				Controller.OnDeleteAppNotifications(sender, arg);
			}
		}

		public override void OnDestroy()
		{
		}

		public override void OnResume()
		{
		}

		public override void OnStart()
		{
			Controller.LoadAppNotificationsOnStart();
            // The host itself is the subscriber key, which OnStop uses to unsubscribe.
            NotificationMessagingCenter.SubscribeNotificationChange(Controller, UpdateAppNotifications);
            // Any profile filter bar message refreshes the Badge notification type.
            FilterProfileBarForNotificationHandlerMessagingCenter.Subscribe(Controller, async _ => { await Controller.OnUpdateAppNotifications(NotificationType.Badge); });
		}

		public override void OnStop()
		{
			NotificationMessagingCenter.Unsubscribe(Controller);
            FilterProfileBarForNotificationHandlerMessagingCenter.Unsubscribe(Controller);
		}
	}
}
