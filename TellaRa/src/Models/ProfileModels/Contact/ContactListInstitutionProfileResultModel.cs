namespace TellaRa.Models.ProfileModels.Contact
{
    /// <summary>
    /// The result-model for the profiles contact list,
    /// meant to be used for a list-item on ContactListPage,
    /// since this has all the extra informations a contact page need.
    /// </summary>
    public class ContactListInstitutionProfileResultModel
        : InstitutionProfile
    {
        /// <summary>
        /// The image URL.
        /// </summary>
        public string ProfilePictureUrl { get; set; }
        /// <summary>
        /// These two flags are set independently of each other.
        /// </summary>
        public bool UserHasGivenConsentToShowContactInformation { get; set; }
        public bool CurrentUserCanViewContactInformation { get; set; }
    }
}
