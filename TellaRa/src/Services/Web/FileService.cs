/*
 * Uploads files to storage in 5 MB parts through pre-signed URLs, downloads files to local
 * folders, and writes in-memory images to disk, wrapping each outcome in an AulaServiceResponse.
 * An upload resumes from the part count kept in an UploadingProcessTracker: UploadFileToAws walks
 * the remaining parts, and UploadPartToAws seeks or skips the file stream to the right offset and
 * sends one part. A download first tries an authenticated GET and falls back to a plain HttpClient
 * GET. It then picks a file name, streams the body to disk and fills the response, or on failure
 * records a 500 status. The remaining methods forward attachment and document-link requests to the
 * base class's Post helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Plugins;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Services.WebUtils;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.Utils.ThreadHelpers;
using Newtonsoft.Json.Linq;

namespace TellaRa.Services.Web;

public class FileService : SimpleService
{
    /// <summary>
    /// Size of each uploaded part; every part except the last is exactly this long, and resume
    /// offsets are part index times this value.
    /// </summary>
    public const int MAXIMUM_PART_UPLOAD_LENGTH = 5242880; //5mb
    /// <summary>
    /// Buffer size for the download and image file streams and for the download copy loop.
    /// </summary>
    public const int BUFFER_SIZE = 32 * 1024;
    /// <summary>
    /// Static clients are shared by every FileService instance; the download client allows 4
    /// minutes per request and the part-upload client 2 minutes.
    /// </summary>
    private static readonly HttpClient DefaultHttpClient;
    private static readonly HttpClient UploadingHttpClient;

    /// <summary>
    /// Allows at most two UploadFileToAws calls at once per FileService instance; further callers
    /// wait asynchronously.
    /// </summary>
    private readonly SemaphoreSlim _uploadingSemaphore = new(2);

    static FileService()
    {
        DefaultHttpClient = new HttpClient
        {
            Timeout = TimeSpan.FromMinutes(4)
        };
        UploadingHttpClient = new HttpClient
        {
            Timeout = TimeSpan.FromMinutes(2)
        };
    }

    /// <summary>
    /// Thin wrappers that post the arguments to fixed endpoints and return the base class's
    /// response unchanged.
    /// </summary>
    public Task<AulaServiceResponse<CreateAttachmentsResult>> CreateAttachments(
        CreateAttachmentsArguments arguments)
    {
        return Post<CreateAttachmentsResult>(Urls.CREATE_ATTACHMENTS, arguments);
    }
    
    public Task<AulaServiceResponse<MediaTagConsentsResult>> UpdateAttachments(
        UpdateAttachmentsArguments arguments)
    {
        return Post<MediaTagConsentsResult>(Urls.UPDATE_ATTACHMENTS, arguments);
    }

    public Task<AulaServiceResponse<bool>> CompleteMultipartUploading(
        CompleteMultipartUploadingRequest[] arguments)
    {
        return SimplePost(Urls.COMPLETE_MULTIPART_UPLOADING, new CompleteMultipartUploadingRequestWrapper(arguments));
    }

    /// <summary>
    /// Returns true only when every remaining part receives an ETag. A missing ETag or any
    /// exception marks the manager cancelled and returns false. If the token is cancelled while
    /// waiting for the semaphore, WaitAsync throws before the try block, so nothing is released
    /// that was not acquired.
    /// </summary>
    public async Task<bool> UploadFileToAws(UploadingProcessTracker uploadingProcessTracker,
        UploadingProcessTrackerManager uploadingProcessTrackerManager, CancellationToken token,
        ByteTransferedDelegate progressCallback)
    {
        await _uploadingSemaphore.WaitAsync(token);
        try
        {
            var fileLength = uploadingProcessTracker.File.FileSizeInBytes;
            // Resumed progress is part count times part size, for example 2 uploaded parts give
            // 10,485,760 bytes already sent.
            ulong alreadyUploadedBytes = (ulong)uploadingProcessTracker.UploadedPartsIndex * MAXIMUM_PART_UPLOAD_LENGTH;
            progressCallback.Invoke(alreadyUploadedBytes, fileLength);
            var remainingUploadParts = uploadingProcessTracker.GetRemainingUploadParts();

            foreach (var partUploadInfo in remainingUploadParts)
            {
                // Checked before each part so a cancellation marked elsewhere on the manager stops
                // the loop between parts.
                if (uploadingProcessTrackerManager.IsCancelled())
                {
                    return false;
                }

                // The last part is whatever remains. For example, a 12,000,000-byte file with
                // 10,485,760 bytes sent leaves 1,514,240 bytes, which is under 5 MB and is used as
                // is.
                var leftToUpload = (uint)(fileLength - alreadyUploadedBytes);
                leftToUpload = leftToUpload <= MAXIMUM_PART_UPLOAD_LENGTH
                    ? leftToUpload
                    : MAXIMUM_PART_UPLOAD_LENGTH;
                var uploadSucceeded = await UploadPartToAws(uploadingProcessTracker, partUploadInfo, leftToUpload,
                    token);
                if (!string.IsNullOrEmpty(uploadSucceeded))
                {
                    alreadyUploadedBytes += leftToUpload;
                    progressCallback.Invoke(alreadyUploadedBytes, fileLength);
                    // The ETag is stored with the part's index, and UploadedPartsIndex is then
                    // incremented. UploadPartToAws positions the stream from that counter, so the
                    // order of these steps decides the offset of the next part.
                    uploadingProcessTracker.UploadedPartsInfo.Add(new CompleteMultipartUploadPartRequest(
                        uploadSucceeded, partUploadInfo.PartIndex));
                    uploadingProcessTracker.UploadedPartsIndex += 1;
                }
                else
                {
                    uploadingProcessTrackerManager.MarkCancel();
                    return false;
                }
            }
        }
        catch (Exception)
        {
            uploadingProcessTrackerManager.MarkCancel();
            return false;
        }
        finally
        {
            _uploadingSemaphore.Release();
        }

        return true;
    }

    /// <summary>
    /// Moves the stream to the start of the next part, part index times 5 MB, for example index 3
    /// gives offset 15,728,640.
    /// </summary>
    private async Task ProcessStreamToUploadingPosition(Stream stream,
        int uploadedPartIndex, CancellationToken token)
    {
        var currentPosition = (long)uploadedPartIndex * MAXIMUM_PART_UPLOAD_LENGTH;
        if (stream.CanSeek)
        {
            stream.Position = currentPosition;
            return;
        }

        // Streams that cannot seek are skipped forward by reading and discarding whole parts.
        // ReadAsync may return fewer bytes than asked for, so reading repeats until the offset
        // is reached or the stream ends.
        var readBuffer = new byte[MAXIMUM_PART_UPLOAD_LENGTH];
        var remaining = currentPosition;
        while (remaining > 0)
        {
            var read = await stream.ReadAsync(readBuffer, 0,
                (int)Math.Min(remaining, MAXIMUM_PART_UPLOAD_LENGTH), token);
            if (read == 0)
            {
                break;
            }

            remaining -= read;
        }
    }

    /// <summary>
    /// Sends one part as a PUT to the part's pre-signed URL and returns the first ETag header
    /// value. The status code is not inspected. If the header is absent, GetValues throws, and like
    /// any other exception this is logged and turned into null, which the caller treats as failure.
    /// </summary>
    private async Task<string> UploadPartToAws(UploadingProcessTracker uploadingProcessTracker,
        FilePartUploadInformation filePartInfo, uint bytesOfPart, CancellationToken token)
    {
        try
        {
            var request = new HttpRequestMessage(HttpMethod.Put, filePartInfo.PreSignedUrl);
            await using var stream = uploadingProcessTracker.FileStream;

            // The tracker's stream is wrapped with the part length before it is positioned, and
            // the wrapper is what the request body reads from.
            await using var parasiteStream = new ParasiteStream(stream, bytesOfPart);
            await ProcessStreamToUploadingPosition(stream, uploadingProcessTracker.UploadedPartsIndex, token);
            request.Content = new StreamContent(parasiteStream, 8192);

            var response = await UploadingHttpClient.SendAsync(request, token);

            return response.Headers.GetValues("ETag").First();
        }
        catch (Exception ex)
        {
            LogUtils.LogExceptionForReport(ex, "FileService-UploadPartToAws");
            return null;
        }
    }

    /// <summary>
    /// Returns the response only when an account exists and the authenticated GET succeeds with a
    /// 2xx status. A missing account, a failed status or any exception yields null so the caller
    /// can fall back.
    /// </summary>
    private async Task<HttpResponseMessage> TryGetResponseWithToken(CancellationToken token,
        AulaUrl url)
    {
        try
        {
            var account = _httpClientManager.AuthenticationManager.GetAccount();
            if (account != null)
            {
                var result = await ExecuteAsyncWithToken(token, "GET",
                    new Uri(url.Url), account);
                if (result?.ResponseMessage != null && result.ResponseMessage.IsSuccessStatusCode)
                {
                    return result.ResponseMessage;
                }
            }
        }
        catch (Exception)
        {
            //ignore
        }

        return null;
    }

    /// <summary>
    /// The folder is prepared inside the try, so a directory-creation failure is reported through
    /// HandleDownloadError like any other download error rather than thrown.
    /// </summary>
    public async Task<AulaServiceResponse<FileConnectionResult>> DownloadFileWithProgress(AulaUrl url,
        string fileName,
        string folderPath = null,
        HttpClient client = null,
        bool respectNameFromServer = true,
        CancellationToken token = default)
    {
        var result = CreateInitialResponse(url);
        HttpResponseMessage response = null;
        
        try
        {
            folderPath = PrepareDownloadFilePath(folderPath);
            response = await FetchHttpResponse(url, client, token);
            // Only the fallback response can be non-2xx here, because TryGetResponseWithToken
            // returns only successful responses; a failing status throws into the error handler.
            response.EnsureSuccessStatusCode();
            
            var (uniqueFileName, filePath) = GenerateFilePath(fileName, response, folderPath, respectNameFromServer);
            await StoreDownloadedFile(response, filePath, token);
            SetSuccessResponse(result, response, uniqueFileName, filePath);
        }
        catch (Exception ex)
        {
            HandleDownloadError(result, ex, fileName, url, folderPath, response);
        }

        return result;
    }

    private static AulaServiceResponse<FileConnectionResult> CreateInitialResponse(AulaUrl url)
    {
        return new AulaServiceResponse<FileConnectionResult>
        {
            Url = url,
            HttpMethod = "GET"
        };
    }

    private async Task<HttpResponseMessage> FetchHttpResponse(
        AulaUrl url,
        HttpClient client,
        CancellationToken token)
    {
        // When the authenticated attempt yields null, the GET uses the caller's client or the
        // shared default. ResponseHeadersRead lets the body be streamed to disk instead of
        // buffered first.
        var response = await TryGetResponseWithToken(token, url) ?? 
                      await (client ?? DefaultHttpClient).GetAsync(
                          url.Url, 
                          HttpCompletionOption.ResponseHeadersRead, 
                          token);

        return response;
    }

    private static (string fileName, string filePath) GenerateFilePath(
        string fileName,
        HttpResponseMessage response,
        string folderPath,
        bool respectNameFromServer)
    {
        var uniqueFileName = GenerateUniqueFileName(fileName, response, respectNameFromServer);
        var filePath = Path.Combine(folderPath, uniqueFileName);
        return (uniqueFileName, filePath);
    }

    private static void SetSuccessResponse(
        AulaServiceResponse<FileConnectionResult> result,
        HttpResponseMessage response,
        string fileName,
        string filePath)
    {
        result.Status = new WebResponseStatus
        {
            HttpCode = (int)response.StatusCode,
            Message = response.ReasonPhrase
        };
        
        result.Data = new FileConnectionResult
        {
            FileName = fileName,
            Length = response.Content?.Headers.ContentLength ?? default,
            Mime = response.Content?.Headers.ContentType?.MediaType,
            FilePath = filePath
        };
    }

    /// <summary>
    /// Wraps the exception in a FileDownloadException that carries the file name, URL and folder.
    /// Server error details are applied only when a response was received. The status code and
    /// message are then overwritten last, so a failed download always reports 500 with a generic
    /// message.
    /// </summary>
    private void HandleDownloadError(
        AulaServiceResponse<FileConnectionResult> result, 
        Exception ex,
        string fileName,
        AulaUrl url,
        string folderPath,
        HttpResponseMessage response)
    {
        var message = $"Failed to download file '{fileName}' from '{url.Url}' " +
                     $"into folder '{folderPath}'.";

        var errorContainer = new List<Exception>
        {
            new FileDownloadException(message, ex)
        };

        LogUtils.LogExceptionForReport(errorContainer.First(), 
            "FileService-DownloadFileWithProgress");

        if (response != null)
        {
            HandleServiceErrors(result, response);
        }

        HandleErrors(result, errorContainer);

        result.Status.HttpCode = 500;
        result.Status.Message = $"File download failed: '{fileName}' from '{url.Url}'. " + 
                              $"See logs for details.";
    }
    
    /// <summary>
    /// An empty folder path selects the temp caching folder; a given path is created when it does
    /// not exist yet.
    /// </summary>
    private static string PrepareDownloadFilePath(string folderPath)
    {
        if (string.IsNullOrEmpty(folderPath))
        {
            folderPath = FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCachingFolder);
        }
        else if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        return folderPath;
    }

    /// <summary>
    /// With respectNameFromServer, a non-empty Content-Disposition file name replaces the caller's
    /// name after its quotes are trimmed. Path.GetFileName drops any directory part, so a value
    /// such as "a/b.pdf" becomes b.pdf. The chosen name always passes through
    /// PrependGuidToFileName, and that result is both the returned name and the name on disk.
    /// </summary>
    private static string GenerateUniqueFileName(string fileName, HttpResponseMessage response, bool respectNameFromServer)
    {
        if (respectNameFromServer)    
        {
            if (!string.IsNullOrEmpty(response.Content.Headers.ContentDisposition?.FileName))
            {
                var serverFileName = Path.GetFileName(
                    response.Content.Headers.ContentDisposition.FileName.Trim('"'));
                if (!string.IsNullOrEmpty(serverFileName))
                {
                    fileName = serverFileName;
                }
            }
        }
        return FilePathUtils.PrependGuidToFileName(fileName);
    }

    private static async Task StoreDownloadedFile(
        HttpResponseMessage response, 
        string filePath,
        CancellationToken token)
    {
        try
        {
            await using var contentStream = await response.Content.ReadAsStreamAsync();
            // FileMode.Create overwrites an existing file of the same name, and FileShare.None
            // keeps other handles out while it is written.
            await using var fileStream = new FileStream(
                filePath, 
                FileMode.Create,
                FileAccess.Write, 
                FileShare.None, 
                BUFFER_SIZE, 
                useAsync: true);

            var buffer = new byte[BUFFER_SIZE];
            int bytesRead;
            while ((bytesRead = await contentStream.ReadAsync(buffer, 0, BUFFER_SIZE, token)) > 0)
            {
                await fileStream.WriteAsync(buffer, 0, bytesRead, token);
            }

            await fileStream.FlushAsync(token);
        }
        catch (Exception ex)
        {
            var logMessage = $"Error writing file to disk. FilePath: {filePath}, " +
                           $"StatusCode: {(int)response.StatusCode}, " +
                           $"Message: {response.ReasonPhrase}";
            
            LogUtils.LogExceptionForReport(ex, "FileService-StoreDownloadedFile", 
                LogLevel.Error, logMessage);
            
            // Failures are logged with the response status, then rethrown as IOException so
            // DownloadFileWithProgress records them as a download error.
            throw new IOException($"Failed to write file to disk: {filePath}", ex);
        }
    }

    /// <summary>
    /// Writes the first imageBufferSize bytes of imageBuffer to folderPath/fileName with no network
    /// call; Url is only echoed in the response. Folder preparation runs before any try, so
    /// failures there reach the caller as exceptions.
    /// </summary>
    public async Task<AulaServiceResponse<FileConnectionResult>> SaveImageFileWithProgress(AulaUrl url,
        byte[] imageBuffer, int imageBufferSize, string fileName, string folderPath = null,
        CancellationToken token = default)
    {
        var errorContainer = new List<Exception>();

        if (string.IsNullOrEmpty(folderPath))
        {
            folderPath = FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCachingFolder);
        }
        else if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        var result = new AulaServiceResponse<FileConnectionResult>
        {
            Url = url,
            HttpMethod = "GET"
        };

        try
        {
            try
            {
                var filePath = Path.Combine(folderPath, fileName);
                using (var fileStream = new FileStream(filePath, FileMode.Create,
                           FileAccess.Write, FileShare.Inheritable, BUFFER_SIZE, true))
                {
                    await fileStream.WriteAsync(imageBuffer, 0, imageBufferSize, token);
                    fileStream.Close();

                    // Success is reported as HTTP 200 with an image MIME type, and Length is the
                    // number of bytes written.
                    result.Status = new WebResponseStatus
                    {
                        HttpCode = 200,
                        Message = string.Empty
                    };

                    result.Data = new FileConnectionResult
                    {
                        FileName = fileName,
                        Mime = MediaTypeEnumHelpers.ToMediaTypeString(MediaTypeEnum.Image),
                        FilePath = filePath,
                        Length = imageBufferSize
                    };

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Errors from creating or writing the file are turned into an error response here
                // rather than thrown.
                errorContainer.Add(ex);
                HandleErrors(result, errorContainer);
                return result;
            }
        }
        catch (OperationCanceledException ex)
        {
            // Cancellation is classified by its inner exception type and message only to choose
            // the log text. All three branches then record the error the same way.
            if (ex?.InnerException is ObjectDisposedException &&
                ex?.InnerException.Message.Contains("MobileAuthenticatedStream") == true)
            {
                LogUtils.LogExceptionForReport(ex,
                    $"{nameof(FileService)}-{nameof(SaveImageFileWithProgress)}: Request cancelled probably because of weak internet connection",
                    LogLevel.Warning);
            }
            else if (ex?.InnerException is System.IO.IOException &&
                     ex?.InnerException?.InnerException is SocketException &&
                     ex?.InnerException?.Message.Contains("Unable to read data from the transport connection: Operation aborted") == true)
            {
                LogUtils.LogExceptionForReport(ex,
                    $"{nameof(FileService)}-{nameof(SaveImageFileWithProgress)}: Timeout on request has occured",
                    LogLevel.Warning);
            }
            else
            {
                LogUtils.LogExceptionForReport(ex,
                    $"{nameof(FileService)}-{nameof(SaveImageFileWithProgress)} Request has been cancelled for unknown reason",
                    LogLevel.Warning);
            }

            errorContainer.Add(ex);
            HandleErrors(result, errorContainer);
            return result;
        }
        catch (Exception ex)
        {
            LogUtils.LogExceptionForReport(ex, $"{nameof(FileService)}-{nameof(SaveImageFileWithProgress)}");
            errorContainer.Add(ex);
            HandleErrors(result, errorContainer);
            return result;
        }
    }

    public async Task<AulaServiceResponse<List<DocumentLinkResult>>> CreateDocumentLinks(long[] documentids)
    {
        return await Post<List<DocumentLinkResult>>(Urls.CREATE_DOCUMENT_LINKS, new CreateDocumentLinkRequestWrapper(documentids));
    }
}

/// <summary>
/// Carries a message naming the file, URL and folder, with the underlying failure kept as the inner
/// exception.
/// </summary>
public class FileDownloadException : Exception
{
    public FileDownloadException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
