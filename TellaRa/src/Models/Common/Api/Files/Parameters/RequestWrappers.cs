namespace TellaRa.Models.Common.Api.Files.Parameters
{
    /// <summary>
    /// Body of completeMultipartUploading: the uploaded parts of each file.
    /// </summary>
    public class CompleteMultipartUploadingRequestWrapper
    {
        public CompleteMultipartUploadingRequestWrapper(CompleteMultipartUploadingRequest[] files)
        {
            Files = files;
        }

        public CompleteMultipartUploadingRequest[] Files { get; }
    }

    /// <summary>
    /// Body of createDocumentLinks: the secure documents to link to.
    /// </summary>
    public class CreateDocumentLinkRequestWrapper
    {
        public CreateDocumentLinkRequestWrapper(long[] documentIds)
        {
            DocumentIds = documentIds;
        }

        public long[] DocumentIds { get; }
    }
}
