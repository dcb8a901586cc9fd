/*
 * Builds the forward or reply details for a new thread through four factory methods. Each factory
 * sets the source thread id and at most one mode flag, and the other flags stay false. The
 * reply-to-message and forward-single-message factories also wrap one message id in a one-element
 * array; the other two leave ForwardedMessageIds null.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace TellaRa.Models.MessageThreads.Argument.StartNewThread
{
    public class ForwardInfoRequestArguments
    {
        /// <summary>
        /// Forwards the whole thread: it carries no message ids, and DirectReply is set explicitly
        /// to false, which is also its default.
        /// </summary>
        public static ForwardInfoRequestArguments ToForwardInfo(long threadId)
        {
            return new ForwardInfoRequestArguments
            {
                ForwardedThreadId = threadId,
                DirectReply = false
            };
        }

        public static ForwardInfoRequestArguments ToReplyToMessage(long threadId, string messageId)
        {
            return new ForwardInfoRequestArguments
            {
                ForwardedThreadId = threadId,
                DirectReply = true,
                ForwardedMessageIds = new[] {messageId}
            };
        }

        public static ForwardInfoRequestArguments ToForwardSingleMessage(long threadId, string messageId)
        {
            return new ForwardInfoRequestArguments
            {
                ForwardedThreadId = threadId,
                ForwardSingleMessage = true,
                ForwardedMessageIds = new[] {messageId}
            };
        }

        /// <summary>
        /// Sets only DirectReplyToCreator; no message ids are named, so the reply goes to the
        /// thread's creator rather than to a specific message.
        /// </summary>
        public static ForwardInfoRequestArguments ToReplyToThreadCreator(long threadId)
        {
            return new ForwardInfoRequestArguments
            {
                ForwardedThreadId = threadId,
                DirectReplyToCreator = true
            };
        }

        public long ForwardedThreadId { get; set; }
        public string[] ForwardedMessageIds { get; set; }
        public bool DirectReply { get; set; }
        public bool ForwardSingleMessage { get; set; }
        public bool DirectReplyToCreator { get; set; }
    }
}
