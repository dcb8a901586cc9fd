/*
 * Contract for a folder list entry that also takes part in validation through
 * IViewModelValidation.
 */
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Plugins.ControlValidationManager;

namespace TellaRa.ViewModels.Message.MessageFolders;

public interface IMessageFolderListItem : IViewModelValidation
{
    /// <summary>
    /// Id is nullable, so an entry may have no id.
    /// </summary>
    long? Id { get; }
    bool Selectable { get; }
    int IndentLevel { get; }
    /// <summary>
    /// Name and NotificationBadges are the only settable members.
    /// </summary>
    string Name { get; set; }
    FolderType FolderType { get; }
    public string NotificationBadges { get; set; }
    public bool ShouldShowBadgeNotification { get; }
    public bool ShouldShowNewItemNotification { get; }
}
