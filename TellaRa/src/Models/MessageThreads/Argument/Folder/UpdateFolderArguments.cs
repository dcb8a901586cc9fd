/*
 * A rename request that pairs an existing folder's id with its new name; both are set through the
 * constructor.
 */
namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    public class UpdateFolderArguments
    {
        public long FolderId { get; set; }
        public string FolderName { get; set; }

        public UpdateFolderArguments(long folderId, string folderName)
        {
            FolderId = folderId;
            FolderName = folderName;
        }
    }
}
