/*
 * Carries one gallery album as the server returns it: identity, title and name, creator, creation
 * date, size and position counters, description, the groups it is shared with, thumbnail URLs, and
 * flags for whether the current user may edit, delete or add media.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Gallery
{
    public class AlbumDto
    {
        public long? Id { get; set; }

        public string Title { get; set; }

        public string Name { get; set; }

        public AlbumCreatorDto Creator { get; set; }

        public DateTime CreationDate { get; set; }

        public int TotalSize { get; set; }

        public int Size { get; set; }

        public int From { get; set; }

        public string Description { get; set; }

        public List<ShareWithGroupDto> SharedWithGroups { get; set; }

        public List<string> ThumbnailsUrls { get; set; }

        public bool CurrentUserCanEdit { get; set; }

        public bool CurrentUserCanDelete { get; set; }

        public bool CurrentUserCanAddMedia { get; set; }
    }
}
