/*
 * Describes a change to one or more message threads, built through four factories that each set a
 * different mix of fields. Draft and remote updates target one ThreadId, optionally with a bundle
 * id; remote updates can also name a single message id. The multiple variant sets ThreadIds
 * instead and leaves ThreadId at 0. Message updates set only ThreadId and the latest read message
 * id, with both flags left false.
 */
using System.Collections.Generic;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class ThreadChangeMessagingCenterArguments
    {
        public static ThreadChangeMessagingCenterArguments FromDraftUpdate(long threadId, long? bundleId = default)
        {
            return new ThreadChangeMessagingCenterArguments
            {
                ThreadId = threadId,
                MessageDraftUpdated = true,
                BundleId = bundleId
            };
        }

        public static ThreadChangeMessagingCenterArguments FromRemoteUpdate(long threadId, long? bundleId = default, string messageId = null)
        {
            return new ThreadChangeMessagingCenterArguments
            {
                ThreadId = threadId,
                ShouldRemoteRefresh = true,
                BundleId = bundleId,
                SingleMessageId = messageId
            };
        }

        public static ThreadChangeMessagingCenterArguments FromRemoteUpdateMultiple(IEnumerable<long> threadIds)
        {
            return new ThreadChangeMessagingCenterArguments
            {
                ThreadIds = threadIds,
                ShouldRemoteRefresh = true
            };
        }
        
        public static ThreadChangeMessagingCenterArguments FromMessageUpdate(long threadId, string lastReadMessage)
        {
            return new ThreadChangeMessagingCenterArguments
            {
                ThreadId = threadId,
                LastestMessage = lastReadMessage
            };
        }

        public long ThreadId { get; set; }

        /// <summary>
        /// Set only by FromRemoteUpdateMultiple; the other factories leave it null.
        /// </summary>
        public IEnumerable<long> ThreadIds { get; set; }

        public bool ShouldRemoteRefresh { get; set; }

        public bool MessageDraftUpdated { get; set; }

        /// <summary>
        /// Holds the message id passed to FromMessageUpdate as lastReadMessage.
        /// </summary>
        public string LastestMessage { get; set; }

        public long? BundleId { get; set; }
        
        public string SingleMessageId { get; set; }
    }
}
