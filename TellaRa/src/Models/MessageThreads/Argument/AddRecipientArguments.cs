/*
 * Holds the target thread id, the recipients to add to it and an optional common inbox id.
 */
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class AddRecipientArguments : IMessagingRequestRequireOwner
    {
        public long ThreadId { get; set; }

        public List<RecipientApiModel> Recipients { get; set; }

        public long? CommonInboxId { get; set; }
    }
}
