/*
 * Abstract base that pairs an upload id with multipart upload info.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public abstract class BaseFileUploadArguments : BaseMetadataFileUploadArguments
    {
        public BaseFileUploadArguments()
        {
        }

        public BaseFileUploadArguments(string uploadId, MultipartUploadingInfoArguments multipartUploadingInfo)
        {
            UploadId = uploadId;
            MultipartUploadingInfo = multipartUploadingInfo;
        }

        /// <summary>
        /// This property is get-only, so only the two-argument constructor sets it. The
        /// parameterless constructor leaves it and MultipartUploadingInfo null.
        /// </summary>
        public string UploadId { get; }

        public MultipartUploadingInfoArguments MultipartUploadingInfo { get; set; }
    }
}
