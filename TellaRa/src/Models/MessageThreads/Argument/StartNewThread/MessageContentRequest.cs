/*
 * Holds the text and attachment ids of a message; passing null for the ids stores an empty array,
 * and passing no ids already gives one.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace TellaRa.Models.MessageThreads.Argument.StartNewThread
{
    public class MessageContentRequest
    {
        public MessageContentRequest(string text, params long[] attachmentIds)
        {
            Text = text;
            AttachmentIds = attachmentIds ?? new long[]{};
        }

        public long[] AttachmentIds { get; set; }
        public string Text { get; set; }
    }
}
