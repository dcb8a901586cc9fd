namespace TellaRa.Enums
{
    /// <summary>
    /// The size an image is shown in. L, M, S and XS pick the media's thumbnail of that size and
    /// Full the file itself; Small and ExtraSmall mark small profile pictures, which show no
    /// scanning text; the Thumbnail... sizes are the gallery's first-row and other tiles.
    /// </summary>
    public enum ThumbnailSizeEnum
    {
        None,
        MIN,
        XS,
        S,
        M,
        L,
        Full,
        ExtraSmall,
        Small,
        SMALL_THUMBNAIL,
        Medium,
        ExtraLarge,
        Thumbnail450440Type,
        Thumbnail800250Type
    }
}
