using System;
using TellaRa.Models.MessageThreads;

namespace TellaRa.Models.Messages
{
    public class UpdateBundleMessageDto
    {
        /// <summary>
        /// If the message is marked or not
        /// </summary>
        public bool IsMarked { get; set; }

        /// <summary>
        /// If the message is sensitive or not
        /// </summary>
        public bool IsSensitive { get; set; }

        /// <summary>
        /// es. False / True
        /// </summary>
        public bool IsUnread { get; set; }

        /// <summary>
        /// The subscription this bundle update belongs to.
        /// </summary>
        public MessageThreadSubscription Thread { get; set; }

        /// <summary>
        /// Last message Send datetime
        /// </summary>
        public DateTime LastestMessageDate { get; set; }

        /// <summary>
        /// Muted threads are tracked separately from the read and marked flags above.
        /// </summary>
        public bool IsMuted { get; set; }
    }
}
