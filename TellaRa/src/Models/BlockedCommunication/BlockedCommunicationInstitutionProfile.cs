/*
 * Carries one institution profile's name, role and institution for blocked-communication data.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using ISearchRecipientCellData = TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.ISearchRecipientCellData;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedCommunicationInstitutionProfile
    {
        /// <summary>
        /// Newtonsoft maps the JSON key "id" onto InstitutionProfileId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")] public long InstitutionProfileId { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
    }
}
