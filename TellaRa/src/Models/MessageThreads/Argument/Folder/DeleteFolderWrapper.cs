namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    /// <summary>
    /// Request body of a folder deletion: the folder id wrapped in an object.
    /// </summary>
    public class DeleteFolderWrapper
    {
        public long FolderId { get; set; }

        public DeleteFolderWrapper(long folderId)
        {
            FolderId = folderId;
        }
    }
}
