/*
 * Profile picture change for one institution profile, which can optionally be applied to all of
 * them.
 */
namespace TellaRa.DTOs.MasterData
{
    public class UpdateProfilePictureRequestModel
    {
        public bool ApplyToAllInstitutionProfiles { get; set; } = false;

        public long InstitutionProfileId { get; set; }

        public long? MediaId { get; set; }
    }
}
