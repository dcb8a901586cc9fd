using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Plugins.ImageCachingManager
{
    /// <summary>
    /// Keeps recently fetched images in a FIFO queue. Once there are more entries than the count
    /// limit, or their total length exceeds ImageCachingMaxSize, the oldest entries are removed.
    /// </summary>
    public class ImageCachingManager<TImage> : ImageCachingManager
        where TImage : class
    {
        private readonly int _maximumCachingObject;
        private readonly SemaphoreSlim _queueSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// At most six fetches run at the same time for each instance.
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
            // If an equal entry is already cached, that entry is reused so its state is shared
            // instead of being fetched into a new object.
            await HandleQueue(() => { foundInCache = FindInCache(cachingObj); });
            if (foundInCache != null)
            {
                cachingObj = foundInCache;
            }

            TImage? fetchedImage;
            try
            {
                fetchedImage = await cachingObj.FetchImage(_downloadSemaphore, ignoreFailedImage, token, isVideo, hasVideoThumbnail);
            }
            catch
            {
                // Any fetch failure, including cancellation, gives a null result instead of an
                // exception.
                return default;
            }

            await HandleQueue(() =>
            {
                if (!ImageQueue.Contains(cachingObj))
                    ImageQueue.Enqueue(cachingObj);
            });

            // The size check runs outside the lock, so concurrent callers can remove more entries
            // than needed. An image that is larger than the limit by itself removes its own entry
            // as well, but it is still returned.
            while (ImageQueue.Count > _maximumCachingObject || CacheSize > ImageCachingMaxSize)
                await HandleQueue(() =>
                {
                    ImageQueue.TryDequeue(out var removed);
                });

            return fetchedImage;
        }

        /// <summary>
        /// Walks the whole queue on every read, so each check costs time in proportion to the
        /// number of entries.
        /// </summary>
        private long CacheSize => ImageQueue.Sum(i => i?.Length ?? 0);

        /// <summary>
        /// Will not fetch image
        /// Will only be used to get an already downloaded image
        /// If the image doesn't exist will return an empty string
        /// </summary>
        public string TryGetLocalFilePath(ImageCachingObject<TImage> cachingObj)
        {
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
                // The queue is replaced with a filtered copy because ConcurrentQueue cannot remove
                // items from the middle.
                ImageQueue = new ConcurrentQueue<ImageCachingObject<TImage>>(ImageQueue.Where(image => image.LocalUrl != filePath));
            });
        }
    }
}
