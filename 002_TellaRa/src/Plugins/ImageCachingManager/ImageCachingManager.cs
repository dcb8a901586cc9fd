using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using CommonServiceLocator;

namespace TellaRa.Plugins.ImageCachingManager
{
    /// <summary>
    /// These statics are shared by every cache instance. The failed-image dictionary has no lock,
    /// so callers must not use it from several threads at once.
    /// </summary>
    public abstract class ImageCachingManager
    {
        /// <summary>
        /// This dictionary holds one semaphore per key and never removes entries, so it grows with
        /// the number of distinct keys.
        /// </summary>
        private static readonly Dictionary<string, SemaphoreSlim> _processingImageSemaphoreContainer = new();

        public const string LARGE_CACHE_IDENTIFIER = "large";

        public static readonly HttpClient ImageCachingDownloadHttpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        private static readonly SemaphoreSlim _processingImageSemahpore = new SemaphoreSlim(1);
        private static readonly Dictionary<string, DateTime> _failedImagesContainer = new Dictionary<string, DateTime>();

        /// <summary>
        /// The global semaphore only guards the lookup or creation of a key's semaphore. The caller
        /// waits on and releases the returned per-key semaphore.
        /// </summary>
        public static async Task<SemaphoreSlim> GetProcessingImageSemaphore(string key, CancellationToken token)
        {
            await _processingImageSemahpore.WaitAsync(token);

            SemaphoreSlim semaphore;
            if (_processingImageSemaphoreContainer.ContainsKey(key))
                semaphore = _processingImageSemaphoreContainer[key];
            else
            {
                semaphore = new SemaphoreSlim(1);
                _processingImageSemaphoreContainer.Add(key, semaphore);
            }

            _processingImageSemahpore.Release();

            return semaphore;
        }

        /// <summary>
        /// A URL that failed within the last five minutes is skipped. Once that time has passed,
        /// its entry is removed and the URL is tried again.
        /// </summary>
        public static bool ShouldProceedWithImage(string keyUrl)
        {
            if (!_failedImagesContainer.ContainsKey(keyUrl))
                return true;

            if ((DateTime.Now - _failedImagesContainer[keyUrl]).TotalMinutes > 5)
            {
                _failedImagesContainer.Remove(keyUrl);
                return true;
            }

            return false;
        }

        public static void SaveFailedImage(string keyUrl)
        {
            _failedImagesContainer[keyUrl] = DateTime.Now;
        }

        /// <summary>
        /// This refreshes the failure time of a listed URL rather than removing it, so its
        /// five-minute block starts over.
        /// </summary>
        public static void RemoveFailedImageIfNeeded(string keyUrl)
        {
            if (_failedImagesContainer.ContainsKey(keyUrl))
                _failedImagesContainer[keyUrl] = DateTime.Now;
        }

        #region Setup

        public virtual long ImageCachingMaxSize { get; set; } = Conf.MAXIMUM_CACHE_SIZE_IN_BYTES;

        public abstract Task RemoveFromQueue(string filePath);

        #endregion
    }
}
