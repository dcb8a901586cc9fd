/*
 * Minimal institution profile for onboarding: ids, a new-profile flag and the profile picture file
 * content.
 */
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.DTOs.Onboarding
{
    public class StubbedInstitutionProfile
    {
        public bool NewInstitutionProfile { get; set; }
        public long Id { get; set; }
        public long ProfileId { get; set; }
        public AulaFileContent ProfilePicture { get; set; }
    }
}
