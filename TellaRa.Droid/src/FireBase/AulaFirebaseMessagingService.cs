using Android.App;
using Firebase.Messaging;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.Notifications;

namespace TellaRa.Droid.FireBase
{
    /// <summary>
    /// Receives the pushes that reach the app while it is open and hands each one that names an
    /// element and a type to the screens that refresh on it.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class AulaFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = FirebaseNotificationParser.Parse(message?.Data);
            if (notification != null)
            {
                PushNotificationMessagingCenter.NotifyNotificationWhileAppIsOpen(this, notification);
            }
        }
    }
}
