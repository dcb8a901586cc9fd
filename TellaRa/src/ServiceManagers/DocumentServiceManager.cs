/*
 * Wraps the document web service for the UI layer. Most methods await one service call, pass the
 * response through the inherited HandleResponseShowError (sometimes with an extra handler such as
 * a success toast), and return the response's Data or a fallback like -1, false or an empty list.
 * Bulk sharing changes split document ids into chunks of at most 20, send all chunks concurrently,
 * and let one chosen response drive the toast or error shown. Methods that change a document
 * successfully raise a DocumentMessagingCenter notification with the affected id. Custom error
 * text is set on the response before HandleResponseShowError runs so that it is the text
 * displayed.
 */
using System.Net;
using TellaRa.Enums.Gallery;
using TellaRa.Extensions;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Document.Requests;
using TellaRa.Models.Document.Results;
using TellaRa.Models.Web;
using TellaRa.Services.Web;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using I18NPortable;
using Newtonsoft.Json.Linq;
using static TellaRa.Utils.MessagingCenter.DocumentMessagingCenter;

namespace TellaRa.ServiceManagers
{
    /// <summary>
    /// The DocumentService built here is exposed by the base class as Service, which every method
    /// below calls.
    /// </summary>
    public class DocumentServiceManager : GenericServiceManager<DocumentService>
    {
        /// <summary>
        /// Upper bound on document ids per bulk request; for example 45 ids become chunks of 20, 20
        /// and 5, so three requests are sent at once.
        /// </summary>
        private const int MaximumIdsPerRequestForActionOnMultiple = 20;
        public DocumentServiceManager() : base(new DocumentService())
        {
        }

        /// <summary>
        /// Returns null when there is no response; a failed response still reaches
        /// HandleResponseShowError first.
        /// </summary>
        public async Task<GetSecureDocumentsResult> GetSecureDocuments(GetSecureDocumentsArguments arguments)
        {
            var webApiResponse = await Service.GetSecureDocuments(arguments);

            await HandleResponseShowError(webApiResponse);

            return webApiResponse?.Data;
        }

        /// <summary>
        /// The as-cast yields null unless the caller actually passes a
        /// GetShareableSecureDocumentsArguments instance, so T must be that subtype for the service
        /// to receive arguments.
        /// </summary>
        public async Task<GetSecureDocumentsResult> GetShareableSecureDocuments<T>(T arguments) where T : GetSecureDocumentsArguments
        {
            var webApiResponse = await Service.GetShareableSecureDocuments(arguments as GetShareableSecureDocumentsArguments);

            await HandleResponseShowError(webApiResponse);

            return webApiResponse?.Data;
        }
        
        /// <summary>
        /// Replaces the error text only for 403 (no access) and 404 (file not found); any other
        /// status keeps its existing message. The response must be non-null because Status is read
        /// directly.
        /// </summary>
        private void SetSecureDocumentNotAvailableErrorMessage(AulaServiceResponse webApiResponse)
        {
            if (webApiResponse.Status.HttpCode == (int)HttpStatusCode.Forbidden)
                webApiResponse.SetManualErrorMessage("MOBILE_NO_ACCESS_CONTENT".Translate());
            else if(webApiResponse.Status.HttpCode == (int)HttpStatusCode.NotFound)
                webApiResponse.SetManualErrorMessage("SECURE_FILE_NOT_FOUND_ERROR_MESSAGE".Translate());
        }

        /// <summary>
        /// The manual message is set before error handling so a 403 or 404 shows the translated
        /// text; the extra handler is given the translated buffer-exceeded message.
        /// </summary>
        public async Task<InternalSecureDocumentDetailsDto> GetInternalDocumentDetails(long id)
        {
            var webApiResponse = await Service.GetInternalDocumentDetails(id);

            SetSecureDocumentNotAvailableErrorMessage(webApiResponse);

            await HandleResponseShowError(webApiResponse, (new ServiceHandling.ErrorHandlers.HeavyLoadingErrorHandler("DOCUMENTS_BUFER_EXCEED_ERROR".Translate())));
            
            return webApiResponse?.Data;
        }

        /// <summary>
        /// Same flow as the internal variant but without the heavy-loading handler.
        /// </summary>
        public async Task<ExternalSecureDocumentDetailsDto> GetExternalDocumentDetails(long id)
        {
            var webApiResponse = await Service.GetExternalDocumentDetails(id);

            SetSecureDocumentNotAvailableErrorMessage(webApiResponse);
            
            await HandleResponseShowError(webApiResponse);

            return webApiResponse?.Data;
        }

        public async Task<bool> RemoveOwnSharings(RemoveSharingArguments arguments)
        {
            // ToList forces every chunk request to start before the await, so the chunks run in
            // parallel rather than one after another.
            var tasksForBulkDocumentChanges = arguments
                .DocumentIds
                .Chunk(MaximumIdsPerRequestForActionOnMultiple)
                .Select((ids) =>
                {
                    // Each chunk gets its own arguments object holding only that chunk's ids.
                    var argumentsPerSplit = new RemoveSharingArguments(ids);
                    return Service.RemoveOwnSharings(argumentsPerSplit);
                }).ToList();
        
            try
            {
                var responses = await Task.WhenAll(tasksForBulkDocumentChanges);
                
                // On any failure only the first failed response is shown, with no extra handlers,
                // so several failures produce one error message.
                if (responses.Any(x => !x.Success))
                {
                    var errorResponse = responses.First(x => !x.Success);
                    await HandleResponseShowError(errorResponse, Array.Empty<ServiceHandling.IServiceHandler>());         
                }
                
                else if (responses.Length >= 1)
                {
                    // When all succeeded, the first response alone carries the success toast,
                    // giving one toast however many chunks were sent.
                    var successResponse = responses[0];
                    await HandleResponseShowError(successResponse, [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                            "MOBILE_PROFILE_SAVE_SUCCESS".Translate()
                        )
                    ]);
                }
                
                // The notification carries only the first document id. With an empty id list there
                // are no responses, All is true, and the notification is sent with id 0 and the
                // method returns true.
                if (responses.All(x => x.Data))
                    DocumentMessagingCenter.NotifyDocumentListChanged(this,
                        new DocumentMessagingCenter.DocumentChangeArguments(arguments.DocumentIds.FirstOrDefault(),
                            DocumentChangeType.Update));
                
                // True only when every chunk reported Data true.
                return responses.All(x => x.Data);
            }
            catch (AggregateException ex)
            {
                // Logged at debug level and reported as a plain false result without any message
                // to the user.
                LogUtils.LogExceptionForReport(ex,
                    "Cannot complete all tasks splitting into chunks at DocumentServiceManager.RemoveOwnSharings",
                    Enums.LogLevel.Debug);
                return false;
            }
        }

        public async Task<bool> UpdateSharings(UpdateSharingArguments arguments)
        {
            var tasksForBulkDocumentChanges = arguments
                .DocumentIds
                .Chunk(MaximumIdsPerRequestForActionOnMultiple)
                .Select((ids) =>
                {
                    // Cloning keeps the shared sharing settings for every chunk while each chunk
                    // request carries only its own ids; the caller's arguments object is left
                    // unchanged.
                    var argumentsPerSplit = (UpdateSharingArguments)arguments.Clone();
                    argumentsPerSplit.DocumentIds = ids;
                    return Service.UpdateSharings(argumentsPerSplit);
                }).ToList();
        
            try
            {
                var responses = await Task.WhenAll(tasksForBulkDocumentChanges);
                
                // With a single chunk its response is always handed over with the single-share
                // toast, and HandleResponseShowError decides from the response whether a toast or
                // an error appears.
                if (responses.Length == 1)
                {
                    await HandleResponseShowError(responses[0], [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("DOCUMENTS_SHARE_SUCCESSFULLY".Translate())
                    ]);
                }

                else if (responses.Any(x => x.Status.SubCode == (int)ErrorSubCode.NotAllowedToShareWithOtherMunicipalities))
                {
                    var failedRequest = responses.First(x => x.Status.SubCode == (int)ErrorSubCode.NotAllowedToShareWithOtherMunicipalities);
                    // The translated text is attached to the first matching response, and only
                    // that response is shown.
                    failedRequest.SetManualErrorMessage("API_ERROR_SHARE_WITH_OTHER_MUNICIPALITIES".Translate());
                    
                    await HandleResponseShowError(failedRequest, Array.Empty<ServiceHandling.IServiceHandler>());               
                }
                
                else if (responses.All(x => x.Data))
                {
                    await HandleResponseShowError(responses[0], [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                            "DOCUMENTS_MANY_SHARE_SUCCESSFULLY".Translate()
                        )
                    ]);
                }

                else
                {
                    // Mixed results without the municipality code show the first response whose
                    // Data is false.
                    var failedRequest = responses.FirstOrDefault(x => !x.Data);
                    
                    if(failedRequest != null)
                        await HandleResponseShowError(failedRequest, Array.Empty<ServiceHandling.IServiceHandler>());
                }
                
                // The list refresh is sent only when all chunks succeeded, using the first
                // document id.
                if (responses.All(x => x.Data))
                    DocumentMessagingCenter.NotifyDocumentListChanged(this,
                        new DocumentMessagingCenter.DocumentChangeArguments(arguments.DocumentIds.FirstOrDefault(),
                            DocumentChangeType.Update));
                
                return responses.All(x => x.Data);
            }
            catch (AggregateException ex)
            {
                LogUtils.LogExceptionForReport(ex,
                    "Cannot complete all tasks splitting into chunks at DocumentServiceManager.UpdateSharings",
                    Enums.LogLevel.Debug);
                return false;
            }
        }

        public async Task<GetImplicitSharingsDto> GetImplicitSharings(List<long> childIds, long? documentId)
        {
            var response = await Service.GetImplicitSharings(childIds, documentId);
            await HandleResponseShowError(response);
            // Never returns null: a missing response or payload becomes an empty ImplicitSharings
            // list so callers can iterate straight away.
            return response?.Data ?? new GetImplicitSharingsDto { ImplicitSharings = new List<ImplicitSharingProfileDto>() };
        }

        public async Task<DocumentRevisionPageDto> GetDocumentRevisions(long documentId, int offset, int limit)
        {
            // offset and limit are passed unchanged to the service for paging.
            var response = await Service.GetDocumentRevisions(documentId, offset, limit);
            await HandleResponseShowError(response);
            return response?.Data;
        }

        public async Task<ExternalSecureDocumentDetailsDto> GetExternalSecureDocumentRevision(long documentId)
        {
            var response = await Service.GetExternalSecureDocumentRevision(documentId);
            await HandleResponseShowError(response);
            return response?.Data;
        }

        public async Task<InternalSecureDocumentDetailsDto> GetInternalSecureDocumentRevision(long documentId)
        {
            var response = await Service.GetInternalSecureDocumentRevision(documentId);
            await HandleResponseShowError(response);
            return response?.Data;
        }

        public async Task<GetCommonFilesResult> GetCommonFiles(GetCommonFilesArguments arguments)
        {
            var response = await Service.GetCommonFiles(arguments);
            await HandleResponseShowError(response);
            return response?.Data;
        }

        public async Task<bool?> SoftDeleteSecureDocument(long documentId)
        {
            var response = await Service.SoftDeleteSecureDocument(documentId);
            await HandleResponseShowError(response);
            // Null means no response at all, as distinct from an explicit false from the server.
            return response?.Data;
        }

        public async Task<int?> CreateInternalSecureDocument(CreateInternalDocumentArguments arguments)
        {
            var response = await Service.CreateInternalSecureDocument(arguments);
            
            // The success toast is attached only when the response reports Success; otherwise null
            // is passed for the handlers.
            await HandleResponseShowError(response,
                response.Success
                    ? [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                            "DOCUMENTS_CREATED_SUCCESSFULLY".Translate())
                    ]
                    : null);

            // Data is the new document's id, which is what the Create notification carries.
            if(response?.Data != null)
                DocumentMessagingCenter.NotifyDocumentListChanged(this,
                    new DocumentMessagingCenter.DocumentChangeArguments(response.Data.Value,
                        DocumentChangeType.Create));
            
            return response?.Data;
        }

        public async Task<UpdateInternalDocumentResponseData> UpdateInternalSecureDocument(CreateInternalDocumentArguments arguments)
        {
            var response = await Service.UpdateInternalSecureDocument(arguments);
            
            var val=new  UpdateInternalDocumentResponseData();
            // isSucces mirrors Data and stays null when there is no response.
            val.isSucces = response?.Data;
            await HandleResponseShowError(response,
                response?.Data??false
                    ? [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                            "DOCUMENTS_UPDATED_SUCCESSFULLY".Translate())
                    ]
                    : null);

            // If the server returned a JSON object as error information, the guardian ids it
            // lists, or an empty list when the key is absent, are returned at once and no update
            // notification is sent.
            if (response?.Status.ErrorInformation is JObject errorResponse)
            {
                val.notShareableGuardianIds = errorResponse.ContainsKey("notShareableGuardianIds")
                    ? errorResponse["notShareableGuardianIds"].ToObject<List<long>>()
                    : new List<long>();

                return val;
            }
            
            // Only an explicit true triggers the refresh; false or null does not.
            if(response?.Data == true)
                DocumentMessagingCenter.NotifyDocumentListChanged(this,
                    new DocumentMessagingCenter.DocumentChangeArguments(arguments.Id,
                        DocumentChangeType.Update));
            
            return val;
        }
        
        public async Task<bool> UpdateDocumentLockedStatus(UpdateDocumentStatusRequestModel arguments)
        {
            var response = await Service.UpdateDocumentLockedStatus(arguments);
            
            await HandleResponseShowError(response,
                response?.Data??false
                    ? [
                        new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                            "DOCUMENTS_UPDATED_SUCCESSFULLY".Translate())
                    ]
                    : null);
            
            if(response?.Data == true)
                DocumentMessagingCenter.NotifyDocumentListChanged(this,
                    new DocumentMessagingCenter.DocumentChangeArguments(arguments.DocumentId,
                        DocumentChangeType.Update));
            
            // A missing response or payload is reported as false.
            return response?.Data??false;
        }


        public async Task<long> CreatePDFForSingleDocument(CreatePDFForSingleDocumentRequest request)
        {
            var response = await Service.CreatePDFForSingleDocument(request);
            
            await HandleResponseShowError(response);
            
            // -1 stands for no id when the response or payload is missing.
            return response?.Data??-1;
        }
        
        public async Task<SecureDocumentExportDto> TrackCreatePDFForSingleDocument(TrackCreatePDFForSingleDocumentRequest request)
        {
            // No error handling here: a failure gives null without showing any message.
            var response = await Service.TrackCreatePDFForSingleDocument(request);

            return response?.Data;
        }
        
        public async Task<SecureDocumentExportDto> TrackExportForMultipleSecureDocuments(TrackExportForMultipleSecureDocumentsRequest request)
        {
            // Like the single-document tracker, errors are not shown and a missing payload gives
            // null.
            var response = await Service.TrackExportForMultipleSecureDocuments(request);
            
            return response?.Data;
        }
        
        public async Task<long> CreateExportForMultipleSecureDocuments(CreateExportForMultipleSecureDocumentsRequest request)
        {
            var response = await Service.CreateExportForMultipleSecureDocuments(request);
            
            await HandleResponseShowError(response);
            
            // -1 is returned when no id came back, matching CreatePDFForSingleDocument.
            return response?.Data??-1;
        }

        public async Task<int> GetMaxDocumentsPerExport()
        {
            var response = await Service.GetMaxDocumentsPerExport();
            // Errors are deliberately not shown to the user here, and Data is read straight from
            // the response without a null check.
            await HandleResponseIgnoreError(response);
            return response.Data;
        }
    }
}
