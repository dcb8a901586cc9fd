/*
 * Group-check result whose recipient lists hold search cells such as groups or role subgroups.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedGroupCommunicationResult : BaseBlockedGenericCommunicationResult<ISearchRecipientCellData>
    {
    }
}
