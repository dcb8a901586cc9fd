/*
 * Pairs a list of file results with the album they belong to.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Gallery
{
    public class MediaListDto
    {
        public List<Common.Api.Files.Result.AulaFileResultDto> Results { get; set; }

        public AlbumDto Album { get; set; }
    }
}
