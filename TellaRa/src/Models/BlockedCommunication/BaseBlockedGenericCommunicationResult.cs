/*
 * Splits a generic recipient list into final, blocked and unblocked recipients, with warning texts
 * for a confirmation box.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Models.Common;

namespace TellaRa.Models.BlockedCommunication
{
    public abstract class BaseBlockedGenericCommunicationResult<T>
        where T : ISearchRecipientCellData
    {
        public IEnumerable<T> FinalRecipients { get; set; }

        public IEnumerable<T> BlockedRecipients { get; set; }

        public IEnumerable<T> UnblockedRecipients { get; set; }

        /// <summary>
        /// True when UnblockedRecipients is empty; it must be set first, since Any() on a null
        /// sequence throws.
        /// </summary>
        public bool AllUserBlocked => !UnblockedRecipients.Any();

        public ConfirmBoxTexts WarningTexts;
    }
}
