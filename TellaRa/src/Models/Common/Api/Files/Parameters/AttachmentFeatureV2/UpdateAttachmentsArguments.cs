/*
 * Wraps media attachment arguments for an update. The list starts empty and is omitted from the
 * JSON only when set to null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class UpdateAttachmentsArguments
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AttachmentMediaFileUploadArguments> Media { get; set; } = new List<AttachmentMediaFileUploadArguments>();
    }
}
