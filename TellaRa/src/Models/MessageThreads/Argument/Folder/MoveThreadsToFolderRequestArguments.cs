/*
 * A request to move threads into a folder. The constructor sets the thread, folder and inbox ids
 * and leaves SubscriptionIds null until it is assigned. CommonInboxId is get-only, so only the
 * constructor sets it, and Newtonsoft.Json drops it when it is null.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    public class MoveThreadsToFolderRequestArguments
    {
        public long[] ThreadIds { get; set; }

        public long[] SubscriptionIds { get; set; }

        public long? FolderId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? CommonInboxId { get; }

        public MoveThreadsToFolderRequestArguments(long[] threadIds, long? folderId, long? commonInboxId)
        {
            ThreadIds = threadIds;
            FolderId = folderId;
            CommonInboxId = commonInboxId;
        }
    }
}
