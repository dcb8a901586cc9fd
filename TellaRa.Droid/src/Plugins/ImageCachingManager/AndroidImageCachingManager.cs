using TellaRa.Plugins.ImageCachingManager;

namespace TellaRa.Droid.Plugins.ImageCachingManager
{
    /// <summary>
    /// The app's cache of thumbnails and small images. Android loads images from file paths
    /// (Glide), so the cached "image" is the local path of the downloaded file.
    /// </summary>
    public class AndroidImageCachingManager : ImageCachingManager<string>
    {
        private const int MAXIMUM_CACHING_OBJECTS = 500;

        public AndroidImageCachingManager() : base(MAXIMUM_CACHING_OBJECTS)
        {
        }
    }

    /// <summary>
    /// The cache of full-size images (the photo viewer), registered as "large": fewer entries,
    /// kept apart so they do not push the thumbnails out.
    /// </summary>
    public class AndroidLargeImageCachingManager : ImageCachingManager<string>
    {
        private const int MAXIMUM_CACHING_OBJECTS = 50;

        public AndroidLargeImageCachingManager() : base(MAXIMUM_CACHING_OBJECTS)
        {
        }
    }
}
