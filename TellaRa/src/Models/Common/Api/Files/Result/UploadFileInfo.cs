/*
 * Shapes of an upload-link response: an Action string, the storage key and bucket under File.Key,
 * and the signed form fields in Data. UploadFileToAmazonArguments derives from UploadFileData and
 * copies these fields into its form list.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class UploadLink
    {
        public string Action { get; set; }

        public UploadFileInfo File { get; set; }

        public UploadFileData Data { get; set; }
    }

    public class UploadFileData
    {
        public string Policy { get; set; }

        /// <summary>
        /// JsonProperty maps the hyphenated wire names onto these properties; the same names appear
        /// again in UploadFileToAmazonArguments.ToKeyValuePair.
        /// </summary>
        [JsonProperty("X-Amz-Algorithm")]
        public string AmzAlgorithm { get; set; }

        [JsonProperty("X-Amz-Credential")]
        public string AmzCredential { get; set; }

        [JsonProperty("X-Amz-Date")]
        public string AmzDate { get; set; }

        [JsonProperty("X-Amz-Security-Token")]
        public string AmzSecurityToken { get; set; }

        [JsonProperty("X-Amz-Signature")]
        public string AmzSignature { get; set; }

        public string Acl { get; set; }

        public string Key { get; set; }

        public string Bucket { get; set; }

        [JsonProperty("Cache-Control")]
        public string CacheControl { get; set; }
    }

    public class UploadFileInfo
    {
        public UploadFileKeyInfo Key { get; set; }
    }

    public class UploadFileKeyInfo
    {
        public string Key { get; set; }

        public string Bucket { get; set; }
    }
}
