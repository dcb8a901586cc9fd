using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

namespace TellaRa.Services.Singleton
{
    public partial class ProfileManager
    {
        /// <summary>
        /// A recipient without an institution is never outside the authority.
        /// </summary>
        public bool InstitutionIsInAdminAuthority(ISearchRecipientCellData recipient)
        {
            return string.IsNullOrEmpty(recipient?.InstitutionCode) || InstitutionIsInAdminAuthority(recipient.InstitutionCode);
        }
    }
}
