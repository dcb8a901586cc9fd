using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Gallery
{
    /// <summary>
    /// The institution profile that created an album. Id is its institution profile id.
    /// </summary>
    public class AlbumCreatorDto
    {
        public long Id { get; set; }

        public long ProfileId { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string Metadata { get; set; }

        public string InstitutionCode { get; set; }

        public PortalRole PortalRole { get; set; }

        public AulaFileContent ProfilePicture { get; set; }
    }
}
