/*
 * Request body that names a file id and, for each part, an ETag and a part number, both kept as
 * strings. Both classes are immutable, with every value fixed by their constructor.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class CompleteMultipartUploadingRequest
    {
        public CompleteMultipartUploadingRequest(long fileId, CompleteMultipartUploadPartRequest[] parts)
        {
            FileId = fileId;
            Parts = parts;
        }

        public long FileId { get; }
        public CompleteMultipartUploadPartRequest[] Parts { get; }
    }

    public class CompleteMultipartUploadPartRequest
    {
        public CompleteMultipartUploadPartRequest(string eTag, string partNumber)
        {
            ETag = eTag;
            PartNumber = partNumber;
        }

        public string ETag { get; }

        public string PartNumber { get; }
    }
}
