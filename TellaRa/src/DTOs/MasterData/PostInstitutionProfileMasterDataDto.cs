/*
 * Contact details and description for one institution profile, sent when saving master data.
 * InstitutionProfileId may be null.
 */
namespace TellaRa.DTOs.MasterData
{
    public class PostInstitutionProfileMasterDataDto
    {
        public long ProfileId { get; set; }
        public long? InstitutionProfileId { get; set; }
        public string Email { get; set; }
        public string HomePhoneNumber { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string WorkPhoneNumber { get; set; }
        public string Description { get; set; }
    }
}
