using I18NPortable;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// The user's own inbox: no folder id, top level.
    /// </summary>
    public class FolderInboxHeaderItem : MessageFolderListItemBase
    {
        public FolderInboxHeaderItem()
        {
            Name = "MESSAGE_INBOX".Translate();
        }
    }
}
