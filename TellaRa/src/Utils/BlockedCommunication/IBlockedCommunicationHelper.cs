/*
 * Checks the chosen message recipients against blocked communication channels. The view model
 * supplies the sender and the recipient lists. Each check returns a nullable bool, so a caller can
 * tell three outcomes apart. An optional delegate turns a list of strings into confirm box texts
 * for the case where some recipients are blocked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Models.BlockedCommunication;
using TellaRa.Models.Common;
using TellaRa.ViewModels;
using I18NPortable;

namespace TellaRa.Utils.BlockedCommunication
{
	public interface IBlockedCommunicationHelper
	{
		Task<bool?> CheckGroupRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel, Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null);
		Task<bool?> CheckRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel, List<ISearchRecipientCellData> recipients, Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null, bool isBcc = false, bool isAdditional = false);
		Task<List<ISearchRecipientCellData>> GetUnblockedGroupRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel);
	}
}
