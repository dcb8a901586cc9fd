/*
 * Folder row of a common inbox: MessageFolderItem supplies id, name, type and indent from the
 * folder, while inbox id, institution code and participants are read live from the given header
 * item.
 */
using System.Collections.Generic;
using TellaRa.Models.MessageThreads.Folders;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// A folder of a common inbox; it shares the inbox's id, institution and participants.
    /// </summary>
    public class CommonInboxFolderItem : MessageFolderItem, IMessageCommonInboxListItem
    {
        public CommonInboxFolderItem(Folder folder, FolderCommonInboxHeaderItem commonInbox) : base(folder)
        {
            CommonInbox = commonInbox;
        }

        public FolderCommonInboxHeaderItem CommonInbox { get; }
        public long CommonInboxId => CommonInbox.CommonInboxId;
        public string InstitutionCode => CommonInbox.InstitutionCode;
        public IList<MessagingParticipantDto> Participants => CommonInbox.Participants;
        /// <summary>
        /// Feeds the base Equals and GetHashCode, so same-id folders of different common inboxes
        /// stay distinct.
        /// </summary>
        public override long? OwnerCommonInboxId => CommonInbox.CommonInboxId;
    }
}
