/*
 * Carries a reply to an existing thread: thread id, message content, and optional common inbox and
 * bundle ids. Every property is get-only and set once in the constructor, so the argument cannot
 * be retargeted after creation. EditMessageRequest builds on it.
 */
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument;

public class ReplyMessageArgument : IMessagingRequestRequireOwner
{
    public ReplyMessageArgument(
        long threadId,
        MessageContentRequest message,
        long? commonInboxId,
        long? bundleId)
    {
        ThreadId = threadId;
        Message = message;
        CommonInboxId = commonInboxId;
        BundleId = bundleId;
    }

    public long ThreadId { get; }

    public MessageContentRequest Message { get; }

    public long? CommonInboxId { get; }

    public long? BundleId { get; }
}
