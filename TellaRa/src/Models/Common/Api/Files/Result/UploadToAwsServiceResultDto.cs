/*
 * Upload outcomes in which IsSuccess is simply Exception being null, so there is no separate flag
 * to keep in step. The first type also holds UploadFileContentArguments.
 */
using TellaRa.Exceptions.API;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class UploadToAwsServiceResultDto
    {
        public bool IsSuccess => Exception == null;

        public UploadFileContentArguments UploadFileToAulaContentArguments { get; set; }

        public UploadFileException Exception { get; set; }
    }

    public class UploadToAwsServiceResultDtoV2
    {
        public bool IsSuccess => Exception == null;

        public UploadFileException Exception { get; set; }
    }
}
