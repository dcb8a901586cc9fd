/*
 * Carries a mute setting for one or more threads to the messaging API. The constructor fills only
 * the flag and thread ids, so Owner, SubscriptionIds and CommonInboxId stay null unless set
 * afterwards.
 */
using TellaRa.Services.Singleton;
using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class MuteThreadRequestArguments : IMessagingRequestRequireOwner
    {
        public MuteThreadRequestArguments(bool muted, long[] threadIds)
        {
            Muted = muted;
            ThreadIds = threadIds;
        }

        public bool Muted { get; set; }

        /// <summary>
        /// Serialized as "MailBoxOwner" so the C# name can stay Owner.
        /// </summary>
        [JsonProperty("MailBoxOwner")]
        public RecipientApiModel Owner { get; set; }

        public long[] SubscriptionIds { get; set; }

        public long? CommonInboxId { get; set; }

        public long[] ThreadIds { get; set; }
    }
}
