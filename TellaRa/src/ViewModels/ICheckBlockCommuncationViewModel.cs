/*
 * View model contract for the blocked communication check. It holds the sender's institution id
 * and three recipient lists: ordinary, BCC and additional. Each list is paired with a settable
 * list of its unblocked recipients.
 */
using System.Collections.Generic;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.Search;
using TellaRa.Models.SearchRecipients;

namespace TellaRa.ViewModels
{
	public interface ICheckBlockCommuncationViewModel
	{
		long SenderInstId { get; }
		List<ISearchRecipientCellData> Recipients { get; set; }
		List<ISearchRecipientCellData> UnblockedRecipients { get; set; }
		List<ISearchRecipientCellData> BCCRecipients { get; set; }
		List<ISearchRecipientCellData> UnblockedBCCRecipients { get; set; }
		List<ISearchRecipientCellData> AdditionalRecipients { get; set; }
		List<ISearchRecipientCellData> UnblockedAdditionalRecipients { get; set; }
	}
}
