/*
 * Declares file operations against the server: updating media attachments, uploading files under
 * an institution code and owner profile, downloading by argument object or by url, saving a video
 * image file into a caller-supplied buffer, and creating document links. Every download returns a
 * FileConnectionResult. Downloads also accept an optional HttpClient, a cancellation token and a
 * handler for unauthorized download errors. Upload accepts an optional album id and a delegate
 * that is handed an UploadingProcessTrackerManager.
 */
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Files;
using TellaRa.Models.Web;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Interfaces;

public interface IFileServiceManager
{
    /// <summary>
    /// The result comes wrapped in AulaServiceResponse, so callers inspect the wrapper rather than
    /// a bare MediaTagConsentsResult.
    /// </summary>
    Task<AulaServiceResponse<MediaTagConsentsResult>> UpdateAttachments(IEnumerable<AulaMediaResultViewModel> medias);

    Task<UploadAttachmentServiceResult> UploadFilesToAula(IEnumerable<IMetaDataFileViewModel> files,
        string institutionCode,
        long ownerInstitutionProfileId,
        long? albumId = null,
        CancellationToken token = default,
        IUploadingFileProcessingDelegate uploadingProcessDelegate = null);

    /// <summary>
    /// The two DownloadFile overloads order their optional parameters differently. Here the token
    /// comes before the error handler; in the url overload it comes after. Named arguments keep
    /// callers from mixing them up.
    /// </summary>
    Task<FileConnectionResult> DownloadFile(DownloadFileFromAulaArguments file,
        string folderPath = null,
        bool ignoreError = false,
        bool respectNameFromServer = true,
        HttpClient httpClient = null,
        CancellationToken token = default,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null);

    Task<FileConnectionResult> DownloadFile(AulaUrl url,
        string name,
        string folderPath = null,
        bool ignoreError = false,
        bool respectNameFromServer = true,
        HttpClient httpClient = null,
        UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null,
        CancellationToken token = default);

    /// <summary>
    /// Gets the live file image from the server and renews it in the disk if it already exists.
    /// </summary>
    /// <returns>The live file image async.</returns>
    /// <param name="url">Image url.</param>
    /// <param name="folderPath">Folder path.</param>
    /// <param name="ignoreError">If set to <c>true</c> ignore errors.</param>
    /// <param name="genericDownloadErrorHandler">Generic download error handler.</param>
    Task<FileConnectionResult> GetAndSaveVideosImageFile(AulaUrl url,
                                                         byte[] buffer,
                                                         int bufferSize,
                                                         string name,
                                                         string folderPath = null,
                                                         bool ignoreError = false,
                                                         UnauthorizedDownloadFileErrorHandler genericDownloadErrorHandler = null,
                                                         CancellationToken token = default);
    /// <summary>
    /// Takes an array of document ids and returns a list of long values asynchronously.
    /// </summary>
    Task<List<long>> CreateDocumentLink(long[] documentIds);
}
