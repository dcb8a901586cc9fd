/*
 * Upload arguments for a plain attachment file, which add a Name to the shared upload id and part
 * info.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class AttachmentFileUploadArguments : BaseFileUploadArguments
    {
        public AttachmentFileUploadArguments(string uploadId, MultipartUploadingInfoArguments uploadingInfo)
            : base(uploadId, uploadingInfo)
        {
        }

        public string Name { get; set; }
    }
}
