using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Web;
using TellaRa.Models.Document.Results;
using System.Linq;
using System;
using TellaRa.Models.Document.Requests;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    public class DocumentService : SimpleService
    {
        /// <summary>
        /// Hent sikre dokumenter
        /// </summary>
        public async Task<AulaServiceResponse<GetSecureDocumentsResult>> GetSecureDocuments(GetSecureDocumentsArguments arguments)
        {
            return await Post<GetSecureDocumentsResult>(Urls.GET_SECURE_DOCUMENTS, arguments);
        }

        /// <summary>
        /// Hent detaljer for internt dokument
        /// </summary>
        public async Task<AulaServiceResponse<InternalSecureDocumentDetailsDto>> GetInternalDocumentDetails(long id)
        {
            // The id travels as a query parameter through the anonymous object, whose property
            // name becomes the parameter name.
            return await Get<InternalSecureDocumentDetailsDto>(Urls.GET_INTERNAL_SECURE_DOCUMENTS, new { id });
        }

        /// <summary>
        /// Hent detaljer for eksternt dokument
        /// </summary>
        public async Task<AulaServiceResponse<ExternalSecureDocumentDetailsDto>> GetExternalDocumentDetails(long id)
        {
            return await Get<ExternalSecureDocumentDetailsDto>(Urls.GET_EXTERNAL_SECURE_DOCUMENTS, new { id });
        }

        /// <summary>
        /// Opdater deling af et dokument
        /// </summary>
        public async Task<AulaServiceResponse<bool>> UpdateSharings(UpdateSharingArguments arguments)
        {
            return await SimplePost(Urls.DOCUMENT_UPDATE_SHARINGS, arguments);
        }

        /// <summary>
        /// Fjern eget svar af deling på dokument.
        /// </summary>
        public async Task<AulaServiceResponse<bool>> RemoveOwnSharings(RemoveSharingArguments arguments)
        {
            return await SimplePost(Urls.DOCUMENT_REMOVE_OWN_SHARINGS, arguments);
        }

        /// <summary>
        /// Hent de implicit sammenlagte deling.
        /// </summary>
        public async Task<AulaServiceResponse<GetImplicitSharingsDto>> GetImplicitSharings(List<long> childIds, long? documentId)
        {
            // A null documentId is sent as is, so the server receives the children list without a
            // document reference.
            return await Post<GetImplicitSharingsDto>(Urls.POST_IMPLICIT_SHARINGS, new { ChildIds = childIds, DocumentId = documentId });
        }

        /// <summary>
        /// Hent dokumentrevisioner for et dokument
        /// </summary>
        public async Task<AulaServiceResponse<DocumentRevisionPageDto>> GetDocumentRevisions(long documentId, int offset, int limit)
        {
            // Offset and limit page through revisions; the caller advances offset by the page size
            // to read the next page.
            return await Get<DocumentRevisionPageDto>(Urls.GET_DOCUMENT_REVISIONS, new { documentId, offset, limit });
        }

        /// <summary>
        /// Hent en certain revision af et sikkert dokument.
        /// </summary>
        public async Task<AulaServiceResponse<InternalSecureDocumentDetailsDto>> GetInternalSecureDocumentRevision(long documentRevisionId)
        {
            // Internal and external revisions share one endpoint, so the caller must pick the
            // variant whose DTO matches the document's kind, or deserialization will not fit the
            // payload.
            return await Get<InternalSecureDocumentDetailsDto>(Urls.GET_DOCUMENT_REVISION, new { documentRevisionId });
        }

        /// <summary>
        /// Hent en certain revision af et sikkert dokument.
        /// </summary>
        public async Task<AulaServiceResponse<ExternalSecureDocumentDetailsDto>> GetExternalSecureDocumentRevision(long documentRevisionId)
        {
            // Same endpoint as the internal revision call; only the expected result type differs.
            return await Get<ExternalSecureDocumentDetailsDto>(Urls.GET_DOCUMENT_REVISION, new { documentRevisionId });
        }
        public async Task<AulaServiceResponse<bool>> SoftDeleteSecureDocument(long documentId)
        {
            // Soft delete goes through a plain post, so only success or failure comes back, not
            // the document.
            return await SimplePost(Urls.SOFT_DELETE_SECURE_DOCUMENT, new { documentId });
        }

        /// <summary>
        /// Create a new internal document from given arguments
        /// </summary>
        public async Task<AulaServiceResponse<int?>> CreateInternalSecureDocument(CreateInternalDocumentArguments document)
        {
            return await Post<int?>(Urls.CREATE_INTERNAL_SECURE_DOCUMENT, document);
        }

        public async Task<AulaServiceResponse<bool?>> UpdateInternalSecureDocument(CreateInternalDocumentArguments document)
        {
            // Updating reuses the create arguments, so the same model carries the document
            // identity and content for both calls.
            var innaulaResponse = await Post<bool?>(Urls.UPDATE_INTERNAL_SECURE_DOCUMENT, document);

            //Due to the server processing time we need to wait for the server to finish processing the document before we can continue.
            //We wait 1 second if there are up to 3 attachments and 2 seconds if there are more than 3 attachments.
            //The time is increased because the server has to process more attachments.
            if (document.AttachmentIds.Count() <= 3)
            {
                await Task.Delay(1000);
            }
            else
            {
                await Task.Delay(2000);
            }

            // The response captured before the wait is returned unchanged; the delay only holds
            // back the caller.
            return innaulaResponse;
        }

        public async Task<AulaServiceResponse<GetCommonFilesResult>> GetCommonFiles(GetCommonFilesArguments arguments)
        {
            // The arguments are converted with ToApiObject before use, so only what that
            // conversion emits reaches the query string.
            return await Get<GetCommonFilesResult>(Urls.GET_COMMON_FILES, arguments.ToApiObject());
        }

        /// <summary>
        /// Update the locked status of a document for multiple children
        /// </summary>
        public async Task<AulaServiceResponse<bool>> UpdateDocumentLockedStatus(UpdateDocumentStatusRequestModel arguments)
        {
            return await SimplePost(Urls.UPDATE_DOCUMENT_LOCK_STATUS, arguments);
        }

        /// <summary>
        /// Create a pdf export for a single document
        /// </summary>
        public async Task<AulaServiceResponse<long>> CreatePDFForSingleDocument(CreatePDFForSingleDocumentRequest request)
        {
            // The long returned here comes from the server; progress is read through the separate
            // tracking call with its own request model.
            return await Post<long>(Urls.CREATE_PDF_FOR_SINGLE_DOCUMENT, request);
        }

        /// <summary>
        /// Track the creation of a pdf export for a single document
        /// </summary>
        public async Task<AulaServiceResponse<SecureDocumentExportDto>> TrackCreatePDFForSingleDocument(TrackCreatePDFForSingleDocumentRequest request)
        {
            return await Post<SecureDocumentExportDto>(Urls.TRACK_CREATE_PDF_FOR_SINGLE_DOCUMENT, request);
        }

        /// <summary>
        /// Get shareable secure documents
        /// </summary>
        public async Task<AulaServiceResponse<GetSecureDocumentsResult>> GetShareableSecureDocuments(GetShareableSecureDocumentsArguments arguments)
        {
            return await Post<GetSecureDocumentsResult>(Urls.GET_SHAREABLE_SECURE_DOCUMENT, arguments);
        }

        /// <summary>
        /// Create an archive export for multiple documents
        /// </summary>
        public async Task<AulaServiceResponse<long>> CreateExportForMultipleSecureDocuments(CreateExportForMultipleSecureDocumentsRequest request)
        {
            // Like the single PDF export, this only starts the archive; results are read through
            // the tracking call below.
            return await Post<long>(Urls.CREATE_ARCHIVE_FOR_MULTIPLE_SECURE_DOCUMENTS, request);
        }

        /// <summary>
        /// Track the creation of an archive export for multiple documents
        /// </summary>
        public async Task<AulaServiceResponse<SecureDocumentExportDto>> TrackExportForMultipleSecureDocuments(TrackExportForMultipleSecureDocumentsRequest request)
        {
            return await Post<SecureDocumentExportDto>(Urls.TRACK_CREATE_ARCHIVE_FOR_MULTIPLE_SECURE_DOCUMENTS, request);
        }

        /// <summary>
        /// Get the maximum number of documents that can be exported per archive
        /// </summary>
        public async Task<AulaServiceResponse<int>> GetMaxDocumentsPerExport()
        {
            // The limit comes from the server on each call, so callers should check it before
            // building an archive request rather than assume a fixed number.
            return await Get<int>(Urls.GET_MAX_DOCUMENTS_PER_EXPORT);
        }
    }
}
