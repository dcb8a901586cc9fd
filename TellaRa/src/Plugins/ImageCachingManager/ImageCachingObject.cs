using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Interfaces;
using TellaRa.Models.Web;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils.Files;

namespace TellaRa.Plugins.ImageCachingManager
{
    /// <summary>
    /// One remote image in the cache. The file is looked up in the SQLite record of earlier
    /// downloads first and downloaded only when it is missing or expired; the platform turns the
    /// local file into its own image type. Two objects are equal when they have the same Url.
    /// </summary>
    public abstract class ImageCachingObject<TImage> : IEquatable<ImageCachingObject<TImage>>
        where TImage : class
    {
        /// <summary>
        /// How long a downloaded image is used before it is fetched again.
        /// </summary>
        public static readonly TimeSpan CachingLifetime = TimeSpan.FromDays(7);

        private readonly SQLiteImageCachingManager _sqliteImageCachingManager;
        private readonly IFileServiceManager _fileServiceManager;

        protected ImageCachingObject(SQLiteImageCachingManager sqliteImageCachingManager, IFileServiceManager fileServiceManager)
        {
            _sqliteImageCachingManager = sqliteImageCachingManager;
            _fileServiceManager = fileServiceManager;
        }

        public string Url { get; set; }

        /// <summary>
        /// Path of the downloaded file, once fetched.
        /// </summary>
        public string LocalUrl { get; private set; }

        /// <summary>
        /// Size in bytes of the downloaded file; 0 before it is fetched.
        /// </summary>
        public long Length { get; private set; }

        public TImage Image { get; private set; }

        /// <summary>
        /// The platform's image made from the downloaded file.
        /// </summary>
        protected abstract Task<TImage> LoadImage(string localPath);

        /// <summary>
        /// A still frame of a video that has no thumbnail of its own, as image bytes; null where
        /// the platform cannot make one.
        /// </summary>
        protected virtual Task<byte[]> GetVideoFrame(string videoUrl, CancellationToken token) => Task.FromResult<byte[]>(null);

        /// <summary>
        /// Gives the image, from memory, from the local file or downloaded. A URL that failed in
        /// the last minutes is skipped when ignoreFailedImage is set, and a failure is recorded.
        /// Only one fetch of a URL runs at a time; downloadSemaphore bounds the downloads.
        /// </summary>
        public async Task<TImage> FetchImage(SemaphoreSlim downloadSemaphore, bool ignoreFailedImage, CancellationToken token, bool isVideo, bool hasVideoThumbnail)
        {
            if (string.IsNullOrEmpty(Url))
                return null;

            if (Image != null && File.Exists(LocalUrl))
                return Image;

            if (ignoreFailedImage && !ImageCachingManager.ShouldProceedWithImage(Url))
                return null;

            var urlSemaphore = await ImageCachingManager.GetProcessingImageSemaphore(Url, token);
            await urlSemaphore.WaitAsync(token);
            try
            {
                var localPath = await _sqliteImageCachingManager.GetFile(Url);
                if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                {
                    await downloadSemaphore.WaitAsync(token);
                    try
                    {
                        localPath = await Download(isVideo && !hasVideoThumbnail, token);
                    }
                    finally
                    {
                        downloadSemaphore.Release();
                    }

                    if (string.IsNullOrEmpty(localPath))
                    {
                        ImageCachingManager.SaveFailedImage(Url);
                        return null;
                    }

                    var saved = await _sqliteImageCachingManager.SaveFile(Url, localPath, DateTime.Now.Add(CachingLifetime));
                    if (!string.IsNullOrEmpty(saved.OldFilePath) && saved.OldFilePath != localPath && File.Exists(saved.OldFilePath))
                        File.Delete(saved.OldFilePath);
                }

                LocalUrl = localPath;
                Length = new FileInfo(localPath).Length;
                Image = await LoadImage(localPath);
                return Image;
            }
            finally
            {
                urlSemaphore.Release();
            }
        }

        private async Task<string> Download(bool needsVideoFrame, CancellationToken token)
        {
            var url = new AulaUrl(Urls.FILE_DOWNLOAD_CODE, Url);
            var folder = FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCachingFolder);
            if (needsVideoFrame)
            {
                var frame = await GetVideoFrame(Url, token);
                if (frame == null)
                    return null;

                var frameResult = await _fileServiceManager.GetAndSaveVideosImageFile(url, frame, frame.Length, CachedFileName(Url) + ".jpg", folder, true, token: token);
                return frameResult?.FilePath;
            }

            var result = await _fileServiceManager.DownloadFile(url, CachedFileName(Url), folder, ignoreError: true,
                respectNameFromServer: false, httpClient: ImageCachingManager.ImageCachingDownloadHttpClient, token: token);
            return result?.FilePath;
        }

        /// <summary>
        /// A file name made from the URL alone, so the same image always gets the same name.
        /// </summary>
        public static string CachedFileName(string url)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(url));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public bool Equals(ImageCachingObject<TImage> other) => other != null && other.Url == Url;

        public override bool Equals(object obj) => Equals(obj as ImageCachingObject<TImage>);

        public override int GetHashCode() => Url?.GetHashCode() ?? 0;
    }
}
