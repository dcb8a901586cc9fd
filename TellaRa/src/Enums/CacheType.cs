namespace TellaRa.Enums
{
    /// <summary>
    /// Which image cache a media view reads through: the small cache for thumbnails and lists, the
    /// large one for full-size images; the other kinds name what a screen asks of the cache and
    /// fall back to the small cache.
    /// </summary>
    public enum CacheType
    {
        Normal,
        small,
        large,
        Low,
        Thumbnail,
        PreviewCache,
        MEMORY_AND_DISK,
        AlwaysBypass
    }
}
