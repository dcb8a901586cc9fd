/*
 * A request to attach messages from one thread to a secure document. The document id may be null.
 * messagesIds is a params array, so several ids can be listed inline. The common inbox id is
 * optional.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace TellaRa.Models.Messages.AttachMessagesToSecureDocument
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class AttachMessagesToSecureDocumentRequest
    {
        public AttachMessagesToSecureDocumentRequest(long? secureDocumentId, long threadId, long? commonInboxId, params string[] messagesIds)
        {
            SecureDocumentId = secureDocumentId;
            ThreadId = threadId;
            MessageIds = messagesIds;
            CommonInboxId = commonInboxId;
        }

        public long? SecureDocumentId { get; set; }
        public string[] MessageIds { get; set; }
        public long ThreadId { get; set; }
        public long? CommonInboxId { get; set; }
    }
}
