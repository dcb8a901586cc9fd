/*
 * One upload part: its index, kept as a string, and a presigned URL.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class FilePartUploadInformation
    {
        public string PartIndex { get; set; }
        public string PreSignedUrl { get; set; }
    }
}
