/*
 * An allowed file format entry with its id, format string and name.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AuthorizedFileFormat
    {
        public long Id { get; set; }

        public string FileFormat { get; set; }
        public string Name { get; set; }
    }
}
