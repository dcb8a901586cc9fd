/*
 * Describes who created a media item: profile and institution identity, role, full and short name,
 * and a metadata string.
 */
namespace TellaRa.Models.Gallery
{
    public class MediaCreatorModel
    {
        public long Id { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public string Role { get; set; }

        public long ProfileId { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string Metadata { get; set; }
    }
}
