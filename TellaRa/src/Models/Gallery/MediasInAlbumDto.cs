/*
 * Holds one album, its gallery media results and a separate media count for that album.
 */
using System.Collections.Generic;

using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Gallery;

namespace TellaRa.Models.Gallery
{
    public class MediasInAlbumDto
    {
        public List<AulaGalleryMediaFileResultDto> Results { get; set; }

        public AlbumDto Album { get; set; }

        public int MediaCount { get; set; }
    }
}
