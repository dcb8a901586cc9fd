/*
 * Keeps a bounded in-memory FIFO of ImageCachingObject entries for one image type and coordinates
 * their fetching. GetImage looks for an equal entry already in the queue and has that entry fetch
 * its image under a shared download semaphore. It then enqueues the entry and drops the oldest
 * entries until both the entry count and the summed Length fit the limits. The non-generic base
 * holds static state shared by all managers: per-key semaphores handed out by
 * GetProcessingImageSemaphore, and a record of failed URLs that blocks retries for five minutes.
 * All queue changes go through one instance-wide semaphore.
 */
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
using System.IO;
using System.Linq;

namespace TellaRa.Plugins.ImageCachingManager
{
    public abstract class ImageCachingManager
    {
        /// <summary>
        /// One semaphore per key, created on first request and shared by every later caller with
        /// the same key; nothing here removes entries.
        /// </summary>
        private static readonly Dictionary<string, SemaphoreSlim> _processingImageSemaphoreContainer = new();

        public const string LARGE_CACHE_IDENTIFIER = "large";

        /// <summary>
        /// Shared by all managers; a request running longer than ten seconds is cancelled by the
        /// client.
        /// </summary>
        public static readonly HttpClient ImageCachingDownloadHttpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// Guards only the lookup-or-add on the dictionary, not the work callers later do with the
        /// returned semaphore.
        /// </summary>
        private static readonly SemaphoreSlim _processingImageSemahpore = new SemaphoreSlim(1);
        private static readonly Dictionary<string, DateTime> _failedImagesContainer = new Dictionary<string, DateTime>();

        public static async Task<SemaphoreSlim> GetProcessingImageSemaphore(string key, CancellationToken token)
        {
            // The token cancels only the wait for this dictionary lock.
            await _processingImageSemahpore.WaitAsync(token);

            SemaphoreSlim semaphore;
            if (_processingImageSemaphoreContainer.ContainsKey(key))
                semaphore = _processingImageSemaphoreContainer[key];
            else
            {
                // An initial count of 1 makes the returned semaphore a mutex for its key.
                semaphore = new SemaphoreSlim(1);
                _processingImageSemaphoreContainer.Add(key, semaphore);
            }

            _processingImageSemahpore.Release();

            return semaphore;
        }

        public static bool ShouldProceedWithImage(string keyUrl)
        {
            if (!_failedImagesContainer.ContainsKey(keyUrl))
                return true;

            // Example: a URL saved as failed at 10:00 is refused at 10:04 and allowed again at
            // 10:06, when its entry is also removed.
            if ((DateTime.Now - _failedImagesContainer[keyUrl]).TotalMinutes > 5)
            {
                _failedImagesContainer.Remove(keyUrl);
                return true;
            }

            return false;
        }

        public static void SaveFailedImage(string keyUrl)
        {
            // Overwrites any earlier time, so each new failure restarts the five-minute window.
            _failedImagesContainer[keyUrl] = DateTime.Now;
        }

        public static void RemoveFailedImageIfNeeded(string keyUrl)
        {
            if (_failedImagesContainer.ContainsKey(keyUrl))
                _failedImagesContainer[keyUrl] = DateTime.Now;
        }

        #region Setup

        /// <summary>
        /// Byte limit checked against CacheSize after each fetch; defaults to the configured
        /// maximum.
        /// </summary>
        public virtual long ImageCachingMaxSize { get; set; } = Conf.MAXIMUM_CACHE_SIZE_IN_BYTES;

        public abstract Task RemoveFromQueue(string filePath);

        #endregion
    }

    public class ImageCachingManager<TImage> : ImageCachingManager
        where TImage : class
    {
        private readonly int _maximumCachingObject;
        private readonly SemaphoreSlim _queueSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Passed into every FetchImage call and allows up to six holders at once across this
        /// manager's fetches.
        /// </summary>
        private readonly SemaphoreSlim _downloadSemaphore = new SemaphoreSlim(6);
        private ConcurrentQueue<ImageCachingObject<TImage>> ImageQueue { get; set; } = new ConcurrentQueue<ImageCachingObject<TImage>>();
        
        public ImageCachingManager(int maximumCachingObject)
        {
            _maximumCachingObject = maximumCachingObject;
        }

        ~ImageCachingManager()
        {
        }

        public async Task<TImage?> GetImage(ImageCachingObject<TImage>? cachingObj, bool ignoreFailedImage = true, CancellationToken token = default, bool isVideo = false, bool hasVideoThumbnail = false)
        {
            if (cachingObj == null)
                return default;

            ImageCachingObject<TImage>? foundInCache = null;
            // An equal entry already queued replaces the argument, so the stored instance and its
            // state are reused rather than a duplicate being added.
            await HandleQueue(() => { foundInCache = FindInCache(cachingObj); });
            if (foundInCache != null)
            {
                cachingObj = foundInCache;
            }

            TImage? fetchedImage;
            try
            {
                // Runs outside the queue lock, so a slow download does not hold up other callers'
                // queue access.
                fetchedImage = await cachingObj.FetchImage(_downloadSemaphore, ignoreFailedImage, token, isVideo, hasVideoThumbnail);
            }
            catch
            {
                // Any failure returns null, and the entry is then not enqueued.
                return default;
            }

            await HandleQueue(() =>
            {
                // Contains uses the entry's equality, so a re-found entry keeps its original
                // position and eviction follows first insertion, not recent use.
                if (!ImageQueue.Contains(cachingObj))
                    ImageQueue.Enqueue(cachingObj);
            });

            // Each pass removes the oldest entry under the lock, and the condition is rechecked
            // outside it. Example: with a limit of 20 and 21 entries, one pass drops the
            // first-enqueued entry.
            while (ImageQueue.Count > _maximumCachingObject || CacheSize > ImageCachingMaxSize)
                await HandleQueue(() =>
                {
                    ImageQueue.TryDequeue(out var removed);
                });

            return fetchedImage;
        }

        /// <summary>
        /// Total Length of all queued entries, with null entries counted as zero.
        /// </summary>
        private long CacheSize => ImageQueue.Sum(i => i?.Length ?? 0);

        /// <summary>
        /// Will not fetch image
        /// Will only be used to get an already downloaded image
        /// If the image doesn't exist will return an empty string
        /// </summary>
        public string TryGetLocalFilePath(ImageCachingObject<TImage> cachingObj)
        {
            // Reads the queue without taking the queue lock and matches by Equals, as FindInCache
            // does.
            var imageInQueue = ImageQueue.FirstOrDefault(x => x.Equals(cachingObj));

            if (imageInQueue == null || !File.Exists(imageInQueue.LocalUrl))
            {
                return string.Empty;
            }

            return imageInQueue.LocalUrl;
        }

        private async Task HandleQueue(Action action)
        {
            await _queueSemaphore.WaitAsync();
            try
            {
                // The action runs synchronously while the lock is held; finally releases the lock
                // even if the action throws.
                action?.Invoke();
            }
            finally
            {
                _queueSemaphore.Release();
            }
        }

        private ImageCachingObject<TImage>? FindInCache(ImageCachingObject<TImage> cachingObj)
            => ImageQueue.FirstOrDefault(x => x.Equals(cachingObj));

        public override async Task RemoveFromQueue(string filePath)
        {
            await HandleQueue(() =>
            {
                // Rebuilds the queue without entries whose LocalUrl exactly equals filePath,
                // keeping the rest in order; the swap happens under the lock.
                ImageQueue = new ConcurrentQueue<ImageCachingObject<TImage>>(ImageQueue.Where(image => image.LocalUrl != filePath));
            });
        }
    }
}
