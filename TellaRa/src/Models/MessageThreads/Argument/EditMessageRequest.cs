/*
 * Adds the id of the message being edited to the reply arguments, and hands thread, content, inbox
 * and bundle to the reply base.
 */
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument;

public class EditMessageRequest : ReplyMessageArgument
{
    public EditMessageRequest(string messageId, long threadId, MessageContentRequest messageRequest, long? commonInboxId, long? bundleId) 
        : base(threadId, messageRequest, commonInboxId, bundleId)
    {
        // MessageRequest gets the same argument as the base's get-only Message, but it has a
        // setter, so the two can diverge later.
        MessageRequest = messageRequest;
        MessageId = messageId;
    }

    public string MessageId { get; set; }

    public MessageContentRequest MessageRequest { get; set; }
}
