/*
 * Holds the values sent when an album is created or saved: title, optional album id, creator
 * institution profile, linked groups and description.
 */
using TellaRa.DTOs.Group.RequestModel;

namespace TellaRa.Models.Gallery.GalleryParameters
{
    public class CreateAlbumParameters
    {
        public string Title { get; set; }

        public long? AlbumId { get; set; }

        public long CreatorInstitutionProfileId { get; set; }

        public LinkedGroupRequestModel[] SharedWithGroups { get; set; }

        public string Description { get; set; }
    }
}
