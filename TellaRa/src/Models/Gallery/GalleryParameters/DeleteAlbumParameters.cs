/*
 * Holds the ids of one or more albums to delete in a single request.
 */
namespace TellaRa.Models.Gallery.GalleryParameters
{
    public class DeleteAlbumParameters
    {
        public long[] AlbumIds { get; set; }
    }
}
