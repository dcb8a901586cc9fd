/*
 * Carries comment change events over MessagingCenter on two separate keys, one for changes to a
 * comment list and one for unread comment counts. Each key has its own subscribe, unsubscribe and
 * notify methods, all using the same <object, CommentChangeArguments> types. A handler learns what
 * happened from the argument's Type and, when it was given, ParentType.
 */
using System;
using TellaRa.Enums.Comments;

namespace TellaRa.Utils.MessagingCenter
{
    public class CommentMessagingCenter
    {
        public enum CommentChangeType
        {
            Create,
            Update,
            Delete,
            UnreadCount,
        }

        public class CommentChangeArguments
        {
            public CommentChangeArguments (CommentChangeType type) {
                Type = type;
            }

            /// <summary>
            /// Only this constructor sets ParentType; with the one-argument constructor it keeps
            /// the default CommentType value.
            /// </summary>
            public CommentChangeArguments (CommentChangeType type, CommentType parentType) {
                Type = type;
                ParentType = parentType;
            }
            
            public CommentChangeType Type { get; set; }
            public CommentType ParentType { get; }
        }

        /// <summary>
        /// The two keys must differ, because MessagingCenter routes by message key and types; equal
        /// keys would send list and unread-count notifications to both groups of handlers.
        /// </summary>
        private static readonly string CommentChangeKey = "CommentChangeKey";
        private static readonly string UnreadCommentCountChange = "UnreadCommentCountChange";

        public static void SubscribeNumberOfCommentsChange(
            object sender, Action<object, CommentChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, CommentChangeArguments>(sender, CommentChangeKey, action, null);
        }

        public static void UnsubscribeNumberOfCommentsChange(object sender)
        {
            MessagingCenter.Unsubscribe<object, CommentChangeArguments>(sender, CommentChangeKey);
        }

        // Notify a change in a list of comments. Changes include adding, editing and deleting a comment, also
        // toggling the like button.
        public static void NotifyCommentListChanged(
            object sender, CommentChangeArguments args)
        {
            MessagingCenter.Send<object, CommentChangeArguments>(sender, CommentChangeKey, args);
        }

        public static void SubscribeUnreadCommentCountChange(
            object sender, Action<object, CommentChangeArguments> action)
        {
            // A separate subscription from the list-change one, so a handler registered here only
            // receives NotifyUnreadCommentCountChanged messages.
            MessagingCenter.Subscribe<object, CommentChangeArguments>(sender, UnreadCommentCountChange, action, null);
        }

        /// <summary>
        /// Removes only this subscriber's unread-count handler; a list-change subscription stays
        /// active.
        /// </summary>
        public static void UnsubscribeUnreadCommentCountChange(object sender)
        {
            MessagingCenter.Unsubscribe<object, CommentChangeArguments>(sender, UnreadCommentCountChange);
        }

        public static void NotifyUnreadCommentCountChanged(
            object sender, CommentChangeArguments args)
        {
            MessagingCenter.Send<object, CommentChangeArguments>(sender, UnreadCommentCountChange, args);
        }
    }
}
