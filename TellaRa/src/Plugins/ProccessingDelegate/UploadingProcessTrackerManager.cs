using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.ViewModels;

namespace TellaRa.Plugins.ProccessingDelegate;

/// <summary>
/// Follows one batch of file uploads: every file gets an upload id that is sent with the create
/// call, the server's reply for that id starts a tracker with the file's parts, and the sum of the
/// bytes sent is reported as progress. A cancel stops every upload of the batch between parts.
/// </summary>
public class UploadingProcessTrackerManager
{
    private readonly Dictionary<string, IMetaDataFileViewModel> _filesByKey = new();
    private readonly Dictionary<IMetaDataFileViewModel, string> _keysByFile = new();
    private readonly Dictionary<UploadingProcessTracker, ulong> _transferred = new();
    private volatile bool _cancelled;

    /// <summary>
    /// Raised with the bytes sent and the bytes to send of all started uploads.
    /// </summary>
    public event Action<ulong, ulong> ProgressChanged;

    public UploadingProcessTrackerManager(IEnumerable<IMetaDataFileViewModel> files)
    {
        foreach (var file in files ?? Enumerable.Empty<IMetaDataFileViewModel>())
        {
            if (file == null || _keysByFile.ContainsKey(file))
            {
                continue;
            }

            var key = Guid.NewGuid().ToString("N");
            _keysByFile[file] = key;
            _filesByKey[key] = file;
        }
    }

    /// <summary>
    /// The upload id of the file; null for a file the batch does not hold.
    /// </summary>
    public string LookForKey(IMetaDataFileViewModel file)
    {
        return file != null && _keysByFile.TryGetValue(file, out var key) ? key : null;
    }

    /// <summary>
    /// Starts tracking the upload the server prepared for one of the batch's files; null when the
    /// reply names no file of the batch or the file cannot be read.
    /// </summary>
    public UploadingProcessTracker StartTracking(FileResultDto result)
    {
        if (result?.UploadId == null || !_filesByKey.TryGetValue(result.UploadId, out var metaDataFile)
            || metaDataFile is not IFileViewModel file)
        {
            return null;
        }

        var tracker = new UploadingProcessTracker(file, result.Id, result.UploadId,
            result.MultipartFileUploadInformation?.Parts ?? Array.Empty<FilePartUploadInformation>());
        lock (_transferred)
        {
            _transferred[tracker] = 0;
        }
        return tracker;
    }

    public void UpdateProgress(UploadingProcessTracker tracker, ulong transferredBytes, ulong totalBytes)
    {
        ulong sent, total;
        lock (_transferred)
        {
            _transferred[tracker] = transferredBytes;
            sent = _transferred.Values.Aggregate(0UL, (sum, bytes) => sum + bytes);
            total = _transferred.Keys.Aggregate(0UL, (sum, t) => sum + t.File.FileSizeInBytes);
        }
        ProgressChanged?.Invoke(sent, total);
    }

    public void MarkCancel()
    {
        _cancelled = true;
    }

    public bool IsCancelled()
    {
        return _cancelled;
    }
}

/// <summary>
/// One file's multipart upload: the parts the server prepared, and how many of them were sent,
/// with the ETag of each.
/// </summary>
public class UploadingProcessTracker
{
    private readonly FilePartUploadInformation[] _parts;
    private readonly string _uploadId;

    public UploadingProcessTracker(IFileViewModel file, long fileId, string uploadId, FilePartUploadInformation[] parts)
    {
        File = file;
        FileId = fileId;
        _uploadId = uploadId;
        _parts = parts;
    }

    public IFileViewModel File { get; }

    public long FileId { get; }

    /// <summary>
    /// The number of parts sent so far; the next part to send has this index in the list.
    /// </summary>
    public int UploadedPartsIndex { get; set; }

    public List<CompleteMultipartUploadPartRequest> UploadedPartsInfo { get; } = new();

    /// <summary>
    /// A new stream on the file's content each time it is read; the reader disposes it.
    /// </summary>
    public Stream FileStream => File.GetStream(_uploadId);

    public IEnumerable<FilePartUploadInformation> GetRemainingUploadParts()
    {
        return _parts.Skip(UploadedPartsIndex).ToList();
    }
}
