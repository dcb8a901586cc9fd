/*
 * Publishes document changes on one message key: a screen subscribes with a callback that takes
 * the sender and the arguments, and an editor sends a DocumentChangeArguments with the document id
 * and the kind of change. Subscribe, unsubscribe and send all use object as the sender type and
 * DocumentChangeArguments as the argument type. The messaging center delivers only to
 * subscriptions registered with matching types, so all three must keep them in step.
 */
using System;
using TellaRa.Enums.Gallery;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// A secure document was created, changed or deleted, so document lists refresh.
    /// </summary>
    public static class DocumentMessagingCenter
    {
        private const string DocumentChangeKey = "DocumentChangeKey";

        public static void SubscribeDocumentChange(object subscriber, Action<object, DocumentChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, DocumentChangeArguments>(subscriber, DocumentChangeKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, DocumentChangeArguments>(subscriber, DocumentChangeKey);
        }

        public static void NotifyDocumentListChanged(object sender, DocumentChangeArguments arguments)
        {
            MessagingCenter.Send<object, DocumentChangeArguments>(sender, DocumentChangeKey, arguments);
        }

        public class DocumentChangeArguments
        {
            public DocumentChangeArguments(long documentId, DocumentChangeType type)
            {
                DocumentId = documentId;
                Type = type;
            }

            public long DocumentId { get; }
            public DocumentChangeType Type { get; }
        }
    }
}
