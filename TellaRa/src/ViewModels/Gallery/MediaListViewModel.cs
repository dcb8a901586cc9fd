/*
 * Groups a list of media results with their album and a separately stored media count.
 */
using TellaRa.ViewModels.Files.AulaFileResult;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Gallery
{
    public class MediaListViewModel
    {
        public List<AulaMediaResultViewModel> MediaList { get; set; }
        public AlbumViewModel Album { get; set; }
        public int MediaCount { get; set; }
    }
}
