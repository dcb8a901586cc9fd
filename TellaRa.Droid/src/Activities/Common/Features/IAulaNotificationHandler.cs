/*
 * Defines notification hooks: refreshing app notifications for a type asynchronously, loading them
 * on start, and handling deletion through a callback with a sender and
 * NotificationChangeArguments.
 */
using Android.Content;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Utils;
using TellaRa.Enums.App;
using TellaRa.Enums.Notifications;
using TellaRa.Exceptions;
using TellaRa.Services;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Notification;
using Java.Lang;
using System.Threading.Tasks;
using static TellaRa.Utils.MessagingCenter.NotificationMessagingCenter;

namespace TellaRa.Droid.Activities.Common.Features
{
    public interface IAulaNotificationHandler
    {
        Task OnUpdateAppNotifications(NotificationType notificationType);
        void LoadAppNotificationsOnStart();
        void OnDeleteAppNotifications(object sender, NotificationChangeArguments arg);
    }
}
