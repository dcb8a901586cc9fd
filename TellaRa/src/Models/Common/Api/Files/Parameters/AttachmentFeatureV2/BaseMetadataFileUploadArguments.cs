
/*
 * Base class for upload arguments, with only a parameterless constructor.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class BaseMetadataFileUploadArguments
    {
        public BaseMetadataFileUploadArguments()
        { }
    }
}
