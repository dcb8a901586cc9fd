using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ServiceManagers;

namespace TellaRa.Plugins.DownloadCacheManager
{
    /// <summary>
    /// Downloads a file into a folder once: a later download of the same address into the same
    /// folder gives the file already there, as long as it is still on disk.
    /// </summary>
    public class DownloadCacheManager
    {
        private static readonly ConcurrentDictionary<string, FileConnectionResult> _downloadedFiles = new();

        private readonly string _folderPath;

        public DownloadCacheManager(string folderPath)
        {
            _folderPath = folderPath;
        }

        /// <summary>
        /// Null when the download failed; the error handler decides what a refused download shows.
        /// </summary>
        public async Task<FileConnectionResult> Download(string fileUrl, string fileName, UnauthorizedDownloadFileErrorHandler errorHandler)
        {
            var key = Path.Combine(_folderPath ?? string.Empty, fileUrl ?? string.Empty);
            if (_downloadedFiles.TryGetValue(key, out var cached) && File.Exists(cached.FilePath))
                return cached;

            var result = await new FileServiceManager().DownloadFile(
                new DownloadFileFromAulaArguments(fileName, fileUrl),
                _folderPath,
                genericDownloadErrorHandler: errorHandler);

            if (result != null)
                _downloadedFiles[key] = result;

            return result;
        }
    }
}
