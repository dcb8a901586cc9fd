/*
 * Groups four thread events, each on its own key: deletion, a move to another folder, a change to
 * a single thread, and a change to the whole list. Deletion and folder moves both carry
 * DeleteThreadArguments, so only the key tells them apart, and a subscriber to one gets no
 * messages from the other. Each Send has a matching Subscribe and a per-key unsubscribe with the
 * same type arguments. Unsubscribe removes three registrations in one call.
 */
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
        private const string ThreadListChangeKey = "ThreadListChangeKey";

        public static void SendDeletion(object sender, DeleteThreadArguments arguments)
        {
            MessagingCenter.Send<object, DeleteThreadArguments>(sender, DeletionKey, arguments);
        }

        public static void SubscribeDeletion(object subscriber, Action<object, DeleteThreadArguments> action)
        {
            MessagingCenter.Subscribe<object, DeleteThreadArguments>(subscriber, DeletionKey, action);
        }

        /// <summary>
        /// This reuses DeleteThreadArguments but sends on MoveThreadFolderKey, so deletion handlers
        /// are not called for moves.
        /// </summary>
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

        /// <summary>
        /// The thread list changed as a whole; the thread id, when given, names the thread that
        /// caused it.
        /// </summary>
        public static void SendThreadListChange(object sender, int? threadId)
        {
            // The argument type is int?, so only subscriptions declared with int? receive this; a
            // subscription declared with int would not.
            MessagingCenter.Send<object, int?>(sender, ThreadListChangeKey, threadId);
        }

        public static void SubscribeThreadListChange(object subscriber, Action<object, int?> action)
        {
            MessagingCenter.Subscribe<object, int?>(subscriber, ThreadListChangeKey, action);
        }

        /// <summary>
        /// Each single-key unsubscribe repeats the type arguments of its Subscribe. Changing one
        /// without the other leaves the handler registered.
        /// </summary>
        public static void UnsubscribeDeletion(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, DeletionKey);
        }

        public static void UnsubscribeMoveThreadFolderEvent(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, MoveThreadFolderKey);
        }

        public static void UnsubscribeThreadChange(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, ThreadChangeMessagingCenterArguments>(subscriber, ThreadChangeKey);
        }

        public static void UnsubscribeThreadListChange(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, int?>(subscriber, ThreadListChangeKey);
        }

        /// <summary>
        /// This clears the deletion, folder-move and thread-change registrations. The thread-list
        /// registration is removed only through UnsubscribeThreadListChange.
        /// </summary>
        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, DeletionKey);
            MessagingCenter.Unsubscribe<object, DeleteThreadArguments>(subscriber, MoveThreadFolderKey);
            MessagingCenter.Unsubscribe<object, ThreadChangeMessagingCenterArguments>(subscriber, ThreadChangeKey);
        }
    }
}
