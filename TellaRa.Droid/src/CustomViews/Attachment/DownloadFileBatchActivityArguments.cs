using System;
using System.Collections.Generic;
using Android.Content;

namespace TellaRa.Droid.CustomViews.Attachment
{
    /// <summary>
    /// What FileViewActivity downloads and where: the files go to SubFolderPath inside the public
    /// folder DirectoryType (downloads, pictures, ...). DownloadIds collects the download
    /// manager's ids of the queued files.
    /// </summary>
    public class DownloadFileBatchActivityArguments
    {
        public DownloadFileBatchActivityArguments(Context context, string directoryType, string subFolderPath,
            Action onDownloadFinished, params DownloadFileActivityArguments[] files)
        {
            Context = context;
            DirectoryType = directoryType;
            SubFolderPath = subFolderPath ?? string.Empty;
            OnDownloadFinished = onDownloadFinished;
            Files = files ?? Array.Empty<DownloadFileActivityArguments>();
        }

        public Context Context { get; }
        public string DirectoryType { get; }
        public string SubFolderPath { get; }
        public Action OnDownloadFinished { get; }
        public DownloadFileActivityArguments[] Files { get; }
        public List<long> DownloadIds { get; } = new List<long>();

        /// <summary>
        /// The folder the files end up in, created before the first download is queued.
        /// </summary>
        public string SaveToFolderPath => System.IO.Path.Combine(
            Android.OS.Environment.GetExternalStoragePublicDirectory(DirectoryType)?.Path ?? string.Empty,
            SubFolderPath);
    }
}
