/*
 * Holds the number of parts for a multipart upload, set through the constructor.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class MultipartUploadingInfoArguments
    {
        public MultipartUploadingInfoArguments(int numberOfPart)
        {
            NumberOfPart = numberOfPart;
        }

        public int NumberOfPart { get; set; }
    }
}
