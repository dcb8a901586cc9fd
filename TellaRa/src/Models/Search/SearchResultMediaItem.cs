/*
 * Describes a media item found by search, with its creator, tags, album details, thumbnail URLs in
 * several sizes, comment data and the file itself.
 */
using System.Collections.Generic;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Search;

public class SearchResultMediaItem : SearchResultItem
{
    public long Id { get; set; }
    public AulaFileResultProfileDto Creator { get; set; }
    public List<AulaFileResultProfileDto> Tags { get; set; }
    public string Title { get; set; }
    public string AlbumTitle { get; set; }
    public string AlbumDescription { get; set; }
    public string ThumbnailUrl { get; set; }
    public string LargeThumbnailUrl { get; set; }
    public string MediumThumbnailUrl { get; set; }
    public string SmallThumbnailUrl { get; set; }
    public bool HasVideoThumbnail { get; set; }
    public string ExtraSmallThumbnailUrl { get; set; }
    public string MediaType { get; set; }
    public AulaFileContent File { get; set; }
    /// <summary>
    /// Nullable, so an unknown delete permission is kept apart from false.
    /// </summary>
    public bool? CurrentUserCanDelete { get; set; }
    public bool CanComment { get; set; }
    public int CommentCount { get; set; }
    /// <summary>
    /// Carries the media's conversion state as a ConversionStatusEnum value from the response.
    /// </summary>
    public ConversionStatusEnum ConversionStatus { get; set; }
}
