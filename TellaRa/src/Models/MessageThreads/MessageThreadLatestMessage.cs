/*
 * Summarises a thread's newest message: string id, thread id, send time, rich-text body, sender,
 * new recipient, and attachment and pending-media flags.
 */
namespace TellaRa.Models.MessageThreads
{
    public class MessageThreadLatestMessage
    {
        public string Id { get; set; }

        public long ThreadId { get; set; }

        public DateTime SendDateTime { get; set; }

        public RichTextWrapperDto Text { get; set; }

        public MailBox Sender { get; set; }

        public MailBox NewRecipient { get; set; }

        public bool HasAttachments { get; set; }

        public bool PendingMedia { get; set; }
    }
}
