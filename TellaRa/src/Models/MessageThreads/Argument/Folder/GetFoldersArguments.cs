/*
 * A folder-listing request whose deleted-folder flag is fixed at construction and is false by
 * default; a null common inbox id is left out of the JSON.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    public class GetFoldersArguments
    {
        public GetFoldersArguments(bool includeDeletedFolders = false)
        {
            IncludeDeletedFolders = includeDeletedFolders;
        }

        public bool IncludeDeletedFolders { get; }

        // should be optional - used for institutional threads
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? CommonInboxId { get; set; }
    }
}
