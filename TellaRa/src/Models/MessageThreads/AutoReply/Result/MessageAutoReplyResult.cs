/*
 * Holds a stored auto-reply: its id, rich-text reply body, required start time and optional end
 * time.
 */
namespace TellaRa.Models.MessageThreads.AutoReply.Result
{
    public class MessageAutoReplyResult
    {
        public long Id { get; set; }

        public RichTextWrapperDto ReplyText { get; set; }

        public DateTime? EndDateTime { get; set; }

        public DateTime StartDateTime { get; set; }
    }
}
