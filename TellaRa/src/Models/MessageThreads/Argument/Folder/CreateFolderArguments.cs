/*
 * Carries the name for a new message folder and an optional common inbox id; Newtonsoft.Json
 * leaves the inbox id out of the payload when it is null.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    public class CreateFolderArguments
    {
        public string FolderName { get; set; }

        // should be optional - used for institutional threads
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? CommonInboxId { get; set; }

        public CreateFolderArguments(string folderName, long? commonInboxId)
        {
            FolderName = folderName;
            CommonInboxId = commonInboxId;
        }
    }
}
