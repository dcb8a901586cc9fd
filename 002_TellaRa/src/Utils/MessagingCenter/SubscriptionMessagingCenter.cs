using System;
using TellaRa.Models.MessageThreads.Argument;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Message thread events: threads deleted, threads moved to another folder, and a thread
    /// changed (a new message, a draft saved), so lists and open threads refresh.
    /// </summary>
    public static class SubscriptionMessagingCenter
    {
        private const string DeletionKey = "ThreadDeletionKey";
        private const string MoveThreadFolderKey = "MoveThreadFolderKey";
        private const string ThreadChangeKey = "ThreadChangeKey";

        public static void SendDeletion(object sender, DeleteThreadArguments arguments)
        {
            MessagingCenter.Send<object, DeleteThreadArguments>(sender, DeletionKey, arguments);
        }

        public static void SubscribeDeletion(object subscriber, Action<object, DeleteThreadArguments> action)
        {
            MessagingCenter.Subscribe<object, DeleteThreadArguments>(subscriber, DeletionKey, action);
        }

        public static void SendMoveThreadFolderEvent(object sender, DeleteThreadArguments arguments)
        {
            MessagingCenter.Send<object, DeleteThreadArguments>(sender, MoveThreadFolderKey, arguments);
        }

        public static void SubscribeMoveThreadFolderEvent(object subscriber, Action<object, DeleteThreadArguments> action)
        {
            MessagingCenter.Subscribe<object, DeleteThreadArguments>(subscriber, MoveThreadFolderKey, action);
        }

        public static void SendThreadChange(object sender, ThreadChangeMessagingCenterArguments arguments)
        {
            MessagingCenter.Send<object, ThreadChangeMessagingCenterArguments>(sender, ThreadChangeKey, arguments);
        }

        public static void SubscribeThreadChange(object subscriber, Action<object, ThreadChangeMessagingCenterArguments> action)
        {
            MessagingCenter.Subscribe<object, ThreadChangeMessagingCenterArguments>(subscriber, ThreadChangeKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, DeletionKey);
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, MoveThreadFolderKey);
            MessagingCenter.Unsubscribe<object, ThreadChangeMessagingCenterArguments>(subscriber, ThreadChangeKey);
        }
    }
}
