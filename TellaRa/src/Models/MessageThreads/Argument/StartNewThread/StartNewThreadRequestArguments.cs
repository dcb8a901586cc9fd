/*
 * The payload for starting a thread: message content, subject, visible and blind-copy recipients,
 * a sensitivity flag and the creator recipient. It is also the base type for forward requests.
 */
namespace TellaRa.Models.MessageThreads.Argument.StartNewThread
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class StartNewThreadRequestArguments : IMessagingRequestRequireOwner
    {
        public MessageContentRequest Message { get; set; }

        public string Subject { get; set; }

        public RecipientApiModel[] Recipients { get; set; }

        public RecipientApiModel[] BccRecipients { get; set; }

        public bool Sensitive { get; set; }

        public RecipientApiModel Creator { get; set; }
    }
}
