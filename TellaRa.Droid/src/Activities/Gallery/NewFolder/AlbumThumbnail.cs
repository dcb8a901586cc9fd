/*
 * Thumbnail layout variants named by image count: 1, 2, 4 or 6.
 */
namespace TellaRa.Droid.Activities.Gallery.NewFolder
{
    enum AlbumThumbnail
    {
        Has1Image,
        Has2Images,
        Has4Images,
        Has6Images
    }
}
