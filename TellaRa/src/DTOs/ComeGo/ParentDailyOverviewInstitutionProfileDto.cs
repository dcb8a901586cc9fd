/*
 * Institution profile shown in a parent's daily presence overview. It carries both an Id and a
 * separate ProfileId, the institution code and name, portal and institution roles, display and
 * short names, a profile picture download argument, a main group and a metadata string.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.ProfileModels;

namespace TellaRa.DTOs.ComeGo
{
    public class ParentDailyOverviewInstitutionProfileDto
    {
        public long ProfileId { get; set; }

        public long Id { get; set; }
        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public PortalRole Role { get; set; }

        public string Name { get; set; }

        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public MainGroup MainGroup { get; set; }

        public string ShortName { get; set; }

        public InstitutionRole InstitutionRole { get; set; }

        public string Metadata { get; set; }
    }
}
