/*
 * A folder-list row that serves as a section header. It is never selectable, shows no badge or
 * new-item notification, and always reports a Normal folder type.
 */
using I18NPortable;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Plugins.ControlValidationManager;

namespace TellaRa.ViewModels.Message.MessageFolders
{
    public class FolderSectionItem : IMessageFolderListItem, IViewModelValidation
    {
        /// <summary>
        /// Leaves IndentLevel at 0, Id null and the header flag false.
        /// </summary>
        public FolderSectionItem() { }

        public FolderSectionItem(string name, int indentLevel, long? id, bool isCommonInboxSectionHeader = false)
        {
            this.Name = name;
            this.IndentLevel = indentLevel;
            this.Id = id;
            this.IsCommonInboxSectionHeader = isCommonInboxSectionHeader;
        }

        public string Name { get; set; }

        public bool Selectable => false;

        /// <summary>
        /// Get-only, so only the four-argument constructor can set it.
        /// </summary>
        public int IndentLevel { get; }

        public long? Id { get; }
        /// <summary>
        /// Each read builds a new manager, so nothing set on one read carries over to the next.
        /// </summary>
        public ControlValidationManager ControlValidationManager => new ControlValidationManager();

        public string NotificationBadges { get; set; }

        public bool ShouldShowBadgeNotification => false;

        public bool ShouldShowNewItemNotification => false;

        public FolderType FolderType => FolderType.Normal;

        public readonly bool IsCommonInboxSectionHeader;

        /// <summary>
        /// Read aloud for the header row: the common inboxes' header is announced as a heading.
        /// </summary>
        public string CommonInboxSectionAccessibilityLabel =>
            IsCommonInboxSectionHeader ? Name + " " + "ACCESS_HEADING".Translate() : Name;
    }
}
