/*
 * Broadcasts album changes through MessagingCenter. A sender posts the album's id and change type
 * under one fixed key, and each object subscribed with the same <object, AlbumChangeArguments>
 * pair receives it until it unsubscribes.
 */
using TellaRa.Enums.Gallery;

namespace TellaRa.Utils.MessagingCenter
{
    public class AlbumMessagingCenter
    {
        private static string AlbumChangeKey = "AlbumChangeKey";
        public static void SubscribeAlbumChange(object sender, Action<object, AlbumChangeArguments> action)
        {
            // The sender argument acts as the subscriber, and the null source accepts messages
            // from any sender.
            MessagingCenter.Subscribe<object, AlbumChangeArguments>(sender, AlbumChangeKey, action, null);
        }

        public static void Unsubscribe(object sender)
        {
            MessagingCenter.Unsubscribe<object, AlbumChangeArguments>(sender, AlbumChangeKey);
        }

        public static void NotifyAlbumDidChange(object sender, AlbumChangeArguments args)
        {
            MessagingCenter.Send<object, AlbumChangeArguments>(sender, AlbumChangeKey, args);
        }

        public class AlbumChangeArguments
        {
            /// <summary>
            /// The documentId parameter is stored as AlbumId.
            /// </summary>
            public AlbumChangeArguments(long documentId, DocumentChangeType type)
            {
                AlbumId = documentId;
                Type = type;
            }
            public DocumentChangeType Type { get; set; }
            public long AlbumId { get; set; }
        }
    }
}
