/*
 * A header row for a common inbox in the folder list. It is built either from the service's inbox
 * data or from just an id and institution code. The participant list is never null, so the count
 * text is always available.
 */
using System.Collections.Generic;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using I18NPortable;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// A common inbox the user takes part in; its threads have no folder id.
    /// </summary>
    public class FolderCommonInboxHeaderItem : MessageFolderListItemBase, IMessageCommonInboxListItem
    {
        public FolderCommonInboxHeaderItem(CommonInboxesDto commonInbox)
        {
            CommonInboxId = commonInbox.Id;
            Name = commonInbox.Name;
            InstitutionCode = commonInbox.InstitutionCode;
            // A missing participant list becomes empty, so the count reads 0 instead of failing.
            Participants = commonInbox.Participants ?? new List<MessagingParticipantDto>();
        }

        public FolderCommonInboxHeaderItem(long commonInboxId, string institutionCode)
        {
            CommonInboxId = commonInboxId;
            InstitutionCode = institutionCode;
            // Built from an id only, the row has no Name and zero participants.
            Participants = new List<MessagingParticipantDto>();
        }

        public long CommonInboxId { get; }
        public string InstitutionCode { get; }
        public IList<MessagingParticipantDto> Participants { get; }
        /// <summary>
        /// With Id null, two headers for the same inbox compare equal through the base Equals.
        /// </summary>
        public override long? OwnerCommonInboxId => CommonInboxId;

        /// <summary>
        /// "12 participants", or just "12" for the short form.
        /// </summary>
        public string GetParticipantsCountText(bool withLabel = true)
        {
            var count = Participants.Count;
            // For example, five participants give "5" plus the translated label, or "5" alone for
            // the short form.
            return withLabel ? $"{count} {"MESSAGE_COMMON_INBOX_PARTICIPANTS".Translate()}" : count.ToString();
        }
    }
}
