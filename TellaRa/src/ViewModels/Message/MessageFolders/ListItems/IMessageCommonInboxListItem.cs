using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.MessageThreads.Folders;

namespace TellaRa.ViewModels.Message.MessageFolders.ListItems
{
    /// <summary>
    /// A folder row that belongs to a common inbox: the inbox header itself or one of its folders.
    /// </summary>
    public interface IMessageCommonInboxListItem : IMessageFolderListItem
    {
        long CommonInboxId { get; }
        string InstitutionCode { get; }
        IList<MessagingParticipantDto> Participants { get; }

        /// <summary>
        /// The page that lists the inbox's participants, grouped as every recipients page.
        /// </summary>
        RecipientsDisplayPageViewModel GetViewModelForParticipantsPage() =>
            new RecipientsDisplayPageViewModel(Participants.Select(RecipientViewModel.CreateFrom))
            {
                PageTitle = MessageOverviewPageViewModel.MembersText
            };
    }
}
