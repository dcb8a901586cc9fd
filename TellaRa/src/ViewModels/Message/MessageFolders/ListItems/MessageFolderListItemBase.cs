using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Plugins.ControlValidationManager;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// Shared part of the folder rows. Two rows are the same folder when they have the same kind,
    /// id and common inbox.
    /// </summary>
    public abstract class MessageFolderListItemBase : IMessageFolderListItem
    {
        public long? Id { get; protected set; }
        public virtual bool Selectable => true;
        public int IndentLevel { get; protected set; }
        public string Name { get; set; }
        public FolderType FolderType { get; protected set; } = FolderType.Normal;
        public string NotificationBadges { get; set; }

        /// <summary>
        /// A badge shows only for a positive count.
        /// </summary>
        public bool ShouldShowBadgeNotification => int.TryParse(NotificationBadges, out var count) && count > 0;

        public bool ShouldShowNewItemNotification { get; set; }

        public ControlValidationManager ControlValidationManager => new ControlValidationManager();

        /// <summary>
        /// The common inbox the row belongs to; null for the user's own inbox.
        /// </summary>
        public virtual long? OwnerCommonInboxId => null;

        public override bool Equals(object obj)
        {
            return obj is MessageFolderListItemBase other && other.GetType() == GetType()
                                                          && other.Id == Id && other.OwnerCommonInboxId == OwnerCommonInboxId;
        }

        public override int GetHashCode() => (GetType(), Id, OwnerCommonInboxId).GetHashCode();
    }
}
