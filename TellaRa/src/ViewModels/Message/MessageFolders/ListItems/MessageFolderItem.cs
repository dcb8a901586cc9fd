using TellaRa.Models.MessageThreads.Folders;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// A folder of the user's own inbox, shown one level below the inbox.
    /// </summary>
    public class MessageFolderItem : MessageFolderListItemBase
    {
        public MessageFolderItem(Folder folder)
        {
            Id = folder.Id;
            Name = folder.Name;
            FolderType = folder.Type;
            IndentLevel = 1;
        }
    }
}
