using TellaRa.Enums;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// An institution profile named on a secure document (creator, association or sharing). Id is
    /// its institution profile id.
    /// </summary>
    public class SimpleInstitutionProfileDto
    {
        public long Id { get; set; }

        public long ProfileId { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public PortalRole Role { get; set; }

        public string Metadata { get; set; }

        public bool Alias { get; set; }

        public bool CanEdit { get; set; }
    }
}
