/*
 * Result entry for an uploaded file, with its name, multipart upload information and upload id.
 */
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Common.Api.Files.Parameters;

public class FileResultDto : BaseResultDto
{
    public string Name { get; set; }

    public FileUploadInformation MultipartFileUploadInformation { get; set; }

    public string UploadId { get; set; }
}
