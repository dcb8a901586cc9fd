/*
 * Holds a group's id and name as one entry in blocked-communication data.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using ISearchRecipientCellData = TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.ISearchRecipientCellData;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedCommunicationGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
