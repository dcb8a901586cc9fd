/*
 * Groups the per-part upload entries with the upload id they share; the constructor sets both, but
 * they stay settable.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class FileUploadInformation
    {
        public FileUploadInformation(FilePartUploadInformation[] parts, string awsUploadId)
        {
            Parts = parts;
            AwsUploadId = awsUploadId;
        }

        public FilePartUploadInformation[] Parts { get; set; }
        public string AwsUploadId { get; set; }
    }
}
