/*
 * Describes a cloud-storage link by service name, display name and URL.
 */
using TellaRa.Enums.CloudStorageIntegration;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaLinkContent
    {
        public string Service { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        [JsonIgnore]
        public CloudStorageService? CloudStorageService
        {
            // Converts to and from the Service string on each access, so only Service is stored
            // and serialized. Assigning null throws, because value.Value is read.
            get => CloudStorageServiceEnumHelpers.ToCloudStorageServiceEnum(Service);
            set => Service = CloudStorageServiceEnumHelpers.ToCloudStorageServiceString(value.Value);
        }
    }
}
