/*
 * Combines a target URL, the signed form fields from an UploadFileData and a file stream into one
 * upload request. The constructor copies each field across. ToKeyValuePair then lists the fields
 * as named form pairs, while Url and File stay outside that list for the caller to handle.
 */
using System.Collections.Generic;
using System.IO;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class UploadFileToAmazonArguments : UploadFileData
    {
        public UploadFileToAmazonArguments(string url, UploadFileData data, Stream stream)
        {
            Url = url;
            Policy = data.Policy;
            AmzAlgorithm = data.AmzAlgorithm;
            AmzCredential = data.AmzCredential;
            AmzDate = data.AmzDate;
            AmzSecurityToken = data.AmzSecurityToken;
            AmzSignature = data.AmzSignature;
            Acl = data.Acl;
            Key = data.Key;
            // Only the stream reference is stored; nothing here opens, reads or disposes it, so
            // the caller owns its lifetime.
            File = stream;
            Bucket = data.Bucket;
            CacheControl = data.CacheControl;
        }

        public string Url { get; set; }

        public List<KeyValuePair<string, string>> ToKeyValuePair()
        {
            // The names follow the S3 POST form fields. Null values pass through as entries with
            // null values, and neither the stream nor Url is included.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Policy", Policy),
                new KeyValuePair<string, string>("acl", Acl),
                new KeyValuePair<string, string>("key", Key),
                new KeyValuePair<string, string>("X-Amz-Algorithm", AmzAlgorithm),
                new KeyValuePair<string, string>("X-Amz-Credential", AmzCredential),
                new KeyValuePair<string, string>("X-Amz-Date", AmzDate),
                new KeyValuePair<string, string>("X-Amz-Security-Token", AmzSecurityToken),
                new KeyValuePair<string, string>("X-Amz-Signature", AmzSignature),
                new KeyValuePair<string, string>("bucket", Bucket),
                new KeyValuePair<string, string>("Cache-Control", CacheControl),
            };
        }

        public Stream File { get; set; }
    }
}
