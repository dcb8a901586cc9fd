using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// The employee whose calendar the user handles by delegated access.
    /// </summary>
    public class DelegatedProfile
    {
        public long InstitutionProfileId { get; set; }
        public long ProfileId { get; set; }
        public string FullName { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public PortalRole Role { get; set; } = PortalRole.Employee;
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
    }
}
