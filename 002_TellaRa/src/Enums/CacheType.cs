namespace TellaRa.Enums
{
    /// <summary>
    /// Which image cache a media view loads through: the one for small images (thumbnails,
    /// previews) or the one for large, full-size images.
    /// </summary>
    public enum CacheType
    {
        small,
        large
    }
}
