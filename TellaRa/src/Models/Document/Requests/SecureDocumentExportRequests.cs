using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Document.Requests
{
    /// <summary>
    /// Starts a PDF export of one document; the server answers with the export request's id.
    /// </summary>
    public class CreatePDFForSingleDocumentRequest
    {
        public CreatePDFForSingleDocumentRequest(long documentId)
        {
            DocumentId = documentId;
        }

        public long DocumentId { get; set; }
    }

    public class TrackCreatePDFForSingleDocumentRequest
    {
        public TrackCreatePDFForSingleDocumentRequest(long requestId)
        {
            RequestId = requestId;
        }

        public long RequestId { get; set; }
    }

    /// <summary>
    /// Starts an archive export of several documents.
    /// </summary>
    public class CreateExportForMultipleSecureDocumentsRequest
    {
        public CreateExportForMultipleSecureDocumentsRequest(IEnumerable<long> secureDocumentIds)
        {
            SecureDocumentIds = secureDocumentIds.ToArray();
        }

        public long[] SecureDocumentIds { get; set; }
    }

    public class TrackExportForMultipleSecureDocumentsRequest
    {
        public TrackExportForMultipleSecureDocumentsRequest(long requestId)
        {
            RequestId = requestId;
        }

        public long RequestId { get; set; }
    }
}
