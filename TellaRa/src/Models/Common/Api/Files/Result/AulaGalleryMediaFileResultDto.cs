/*
 * A gallery media item: the media content plus its creator, id and comment count.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaGalleryMediaFileResultDto : AulaMediaFileContent
    {
        public AulaFileResultProfileDto Creator { get; set; }

        public long Id { get; set; }

        public int CommentCount { get; set; }
    }
}
