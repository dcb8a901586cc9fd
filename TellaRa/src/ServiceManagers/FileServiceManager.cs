/*
 * Wraps the file service calls so that each response passes through the shared error handling
 * before its data is returned. An upload runs in three steps, in this order: a create call, a
 * parts upload for each file the server answered with multipart information, and one completion
 * call for all of them. A tracker manager made per batch links the server's replies back to the
 * local files and adds up the progress. Downloads can add an unauthorized-error handler to the
 * same handling, and they return null data when they fail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Files;
using TellaRa.Models.Web;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Services.Web;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Uploads attachments (created on the server first, then sent to the file store in parts) and
/// downloads files.
/// </summary>
public class FileServiceManager : GenericServiceManager<FileService>, IFileServiceManager
{
    public FileServiceManager() : base(new FileService())
    {
    }

    public async Task<AulaServiceResponse<MediaTagConsentsResult>> UpdateAttachments(IEnumerable<AulaMediaResultViewModel> medias)
    {
        var arguments = new UpdateAttachmentsArguments
        {
            Media = medias.Select(media => media.ToAttachmentMediaUploadArguments()).ToList()
        };

        var response = await Service.UpdateAttachments(arguments);
        await HandleResponseShowError(response);
        return response;
    }

    /// <summary>
    /// Creates the attachments, sends every file's parts and completes the multipart uploads.
    /// The result holds the created ids; Success is false when the server refused the
    /// attachments or an upload was cancelled or failed.
    /// </summary>
    public async Task<UploadAttachmentServiceResult> UploadFilesToAula(IEnumerable<IMetaDataFileViewModel> files,
        string institutionCode,
        long ownerInstitutionProfileId,
        long? albumId = null,
        CancellationToken token = default,
        IUploadingFileProcessingDelegate uploadingProcessDelegate = null)
    {
        // A null batch is treated as empty. An empty batch reports success at once, without any
        // server call.
        var fileList = files?.ToList() ?? new List<IMetaDataFileViewModel>();
        var result = new UploadAttachmentServiceResult();
        if (!fileList.Any())
        {
            result.Success = true;
            return result;
        }

        // The manager must exist before the create call: the arguments are built with it, and
        // StartTracking later matches replies by the ids it handed out. The delegate gets the
        // manager first, so it can follow progress or cancel.
        var trackerManager = new UploadingProcessTrackerManager(fileList);
        uploadingProcessDelegate?.UploadingFiles(trackerManager);

        var arguments = new CreateAttachmentsArguments(institutionCode, ownerInstitutionProfileId, fileList, trackerManager, albumId);
        var response = await Service.CreateAttachments(arguments);
        await HandleResponseShowError(response);
        // When the create reply fails or has no data, the batch is marked cancelled for anyone
        // holding the manager, and Success stays false.
        if (response?.Data == null || !response.Success)
        {
            trackerManager.MarkCancel();
            return result;
        }

        var created = response.Data;
        // Only media and files that carry multipart information get a tracker. A reply whose
        // UploadId names no file of the batch, or whose file is not an IFileViewModel, is dropped
        // by the null check.
        var uploads = (created.Media ?? new List<FileResultDto>())
            .Concat(created.Files ?? new List<FileResultDto>())
            .Where(dto => dto.MultipartFileUploadInformation != null)
            .Select(trackerManager.StartTracking)
            .Where(tracker => tracker != null)
            .ToList();

        // Files are uploaded one after another. The first upload that returns false ends the
        // method before the completion call, with Success still false.
        foreach (var tracker in uploads)
        {
            // Progress goes through the tracker, so the manager can replace that file's byte count
            // and report the batch total. For files of 100 and 300 bytes with 50 and 0 bytes sent,
            // it reports 50 of 400.
            var uploaded = await Service.UploadFileToAws(tracker, trackerManager, token,
                (transferred, total) => trackerManager.UpdateProgress(tracker, transferred, total));
            if (!uploaded)
                return result;
        }

        // Every file is completed in one request, with one entry per tracker holding its file id
        // and the parts it recorded. When no upload was tracked, the call is skipped.
        if (uploads.Any())
        {
            var completeRequests = uploads
                .Select(tracker => new CompleteMultipartUploadingRequest(tracker.FileId, tracker.UploadedPartsInfo.ToArray()))
                .ToArray();
            var completeResponse = await Service.CompleteMultipartUploading(completeRequests);
            await HandleResponseShowError(completeResponse);
            if (!completeResponse.Success)
            {
                trackerManager.MarkCancel();
                return result;
            }
        }

        // The ids come from the create reply, not from the uploads, so documents and links are
        // included too; a null list becomes an empty one.
        result.Success = true;
        result.IsAllConsentsValid = created.IsAllConsentsValid;
        result.MediaIds = created.Media?.Select(x => x.Id).ToList() ?? new List<long>();
        result.FileIds = created.Files?.Select(x => x.Id).ToList() ?? new List<long>();
        result.DocumentIds = created.Documents?.Select(x => x.Id).ToList() ?? new List<long>();
        result.LinkIds = created.Links?.Select(x => x.Id).ToList() ?? new List<long>();
        return result;
    }

    public Task<FileConnectionResult> DownloadFile(DownloadFileFromAulaArguments file,
        string folderPath = null,
        bool ignoreError = false,
        bool respectNameFromServer = true,
        HttpClient httpClient = null,
        CancellationToken token = default,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null)
    {
        // The URL is built from the download code and the file's URL. The token moves to the last
        // parameter to match the overload below.
        return DownloadFile(new AulaUrl(Configuration.Urls.FILE_DOWNLOAD_CODE, file.Url), file.Name, folderPath, ignoreError,
            respectNameFromServer, httpClient, genericDownloadErrorHandler, token);
    }

    /// <summary>
    /// Null when the download failed; the error is shown unless ignoreError is set.
    /// </summary>
    public async Task<FileConnectionResult> DownloadFile(AulaUrl url,
        string name,
        string folderPath = null,
        bool ignoreError = false,
        bool respectNameFromServer = true,
        HttpClient httpClient = null,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null,
        CancellationToken token = default)
    {
        var response = await Service.DownloadFileWithProgress(url, name, folderPath, httpClient, respectNameFromServer, token);
        await HandleFileResponse(response, ignoreError, genericDownloadErrorHandler);
        // Data is returned only for a successful response; a null or failed response gives null
        // after the handlers have run.
        return response?.Success == true ? response.Data : null;
    }

    public async Task<FileConnectionResult> GetAndSaveVideosImageFile(AulaUrl url,
        byte[] buffer,
        int bufferSize,
        string name,
        string folderPath = null,
        bool ignoreError = false,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null,
        CancellationToken token = default)
    {
        var response = await Service.SaveImageFileWithProgress(url, buffer, bufferSize, name, folderPath, token);
        await HandleFileResponse(response, ignoreError, genericDownloadErrorHandler);
        return response?.Success == true ? response.Data : null;
    }

    public async Task<List<long>> CreateDocumentLink(long[] documentIds)
    {
        var response = await Service.CreateDocumentLinks(documentIds);
        await HandleResponseShowError(response);
        return response?.Data?.Select(link => link.Id).ToList() ?? new List<long>();
    }

    private async Task HandleFileResponse(AulaServiceResponse<FileConnectionResult> response, bool ignoreError,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler)
    {
        // When no unauthorized handler is given, the list is empty, so both branches call the
        // shared handling the same way.
        var handlers = genericDownloadErrorHandler == null
            ? System.Array.Empty<ServiceHandling.IServiceHandler>()
            : new ServiceHandling.IServiceHandler[] { genericDownloadErrorHandler };

        if (ignoreError)
            await HandleResponseIgnoreError(response, handlers);
        else
            await HandleResponseShowError(response, handlers);
    }
}
