using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// A post was created, changed, deleted or read, so post lists refresh.
    /// </summary>
    public static class PostMessagingCenter
    {
        private const string PostChangeKey = "PostChangeKey";

        public enum PostChangeType
        {
            Create,
            Update,
            Delete,
            MarkAsRead
        }

        public static void SubscribePostChange(object subscriber, Action<object, PostChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, PostChangeArguments>(subscriber, PostChangeKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, PostChangeArguments>(subscriber, PostChangeKey);
        }

        public static void NotifyPostListChanged(object sender, PostChangeArguments arguments)
        {
            MessagingCenter.Send<object, PostChangeArguments>(sender, PostChangeKey, arguments);
        }
    }

    public class PostChangeArguments
    {
        /// <summary>
        /// PostId 0 stands for a post whose id is not known yet, e.g. one just created.
        /// </summary>
        public PostChangeArguments(long postId, PostMessagingCenter.PostChangeType type)
        {
            PostId = postId;
            Type = type;
        }

        public long PostId { get; }
        public PostMessagingCenter.PostChangeType Type { get; }
    }
}
