/*
 * Describes an attachment linked from an external service: its file id, an access token and the
 * service name.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class AttachmentLinkUploadArguments
    {
        public string ExternalFileId { get; set; }

        public string AccessToken { get; set; }

        public string Service { get; set; }
    }
}
