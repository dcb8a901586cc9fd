using TellaRa.Enums.Gallery;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using I18NPortable;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace TellaRa.ViewModels.GlobalSearch.Items;

/// <summary>
/// Wraps a media search hit. It copies the DTO fields so they can be displayed and handed to the
/// media player.
/// </summary>
public class SearchResultMediaViewModel : SearchResultItem
{
    public SearchResultMediaViewModel()
        : base()
    {
    }

    public SearchResultMediaViewModel(SearchResultMediaItem dto)
        : base(dto)
    {
        Id = dto.Id;
        Title = dto.Title;
        Creator = dto.Creator;
        Tags = dto.Tags;
        AlbumTitle = dto.AlbumTitle;
        AlbumDescription = dto.AlbumDescription;
        ThumbnailUrl = dto.ThumbnailUrl;
        LargeThumbnailUrl = dto.LargeThumbnailUrl;
        MediumThumbnailUrl = dto.MediumThumbnailUrl;
        SmallThumbnailUrl = dto.SmallThumbnailUrl;
        HasVideoThumbnail = dto.HasVideoThumbnail;
        ExtraSmallThumbnailUrl = dto.ExtraSmallThumbnailUrl;
        MediaType = dto.MediaType;
        File = dto.File;
        CurrentUserCanDelete = dto.CurrentUserCanDelete;
        // The DTO's CanComment is stored under the name AllowComments.
        AllowComments = dto.CanComment;
        CommentCount = dto.CommentCount;
        ConversionStatus = dto.ConversionStatus;
    }

    public long Id { get; set; }
    public string Title { get; set; }
    public AulaFileResultProfileDto Creator { get; set; }
    public List<AulaFileResultProfileDto> Tags { get; set; }
    public string AlbumTitle { get; set; }
    public string AlbumDescription { get; set; }

    /// <summary>
    /// Gets or sets the URL of the default thumbnail image for the media file. The size of the image depends on the context. <br/>
    /// The image is generated if requested for the first time.
    /// </summary>
    public string ThumbnailUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of the large thumbnail image for the media file. <br/>
    /// The large thumbnail image is guaranteed to exist. <br/>
    /// The maximum size is <see cref="PictureSizes.ImageThumbnailLarge"/>.
    /// </summary>
    public string LargeThumbnailUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of the medium thumbnail image for the media file. <br/>
    /// The medium thumbnail image is guaranteed to exist. <br/>
    /// The maximum size is <see cref="PictureSizes.ImageThumbnailMedium"/>.
    /// </summary>
    public string MediumThumbnailUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of the small thumbnail image for the media file. <br/>
    /// The small thumbnail image is guaranteed to exist. <br/>
    /// The maximum size is <see cref="PictureSizes.ImageThumbnailSmall"/>.
    /// </summary>
    public string SmallThumbnailUrl { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the media file has a video thumbnail. <br/>
    /// </summary>
    public bool HasVideoThumbnail { get; set; }

    /// <summary>
    /// Gets or sets the URL of the extra small thumbnail image for the media file. <br/>
    /// There is no guarantee that this image exist!<br/>
    /// The maximum size is <see cref="PictureSizes.ImageThumbnailExtraSmall"/>.
    /// </summary>
    public string ExtraSmallThumbnailUrl { get; set; }

    /// <summary>
    /// Gets the MIME type of the media file.
    /// </summary>
    public string MediaType { get; set; }
    public AulaFileContent File { get; set; }
    public bool? CurrentUserCanDelete { get; set; }
    public bool AllowComments { get; set; }
    public int CommentCount { get; set; }
    public ConversionStatusEnum ConversionStatus { get; set; }

    [JsonIgnore]
    public string AlbumTitleString
    {
        get
        {
            // Returns empty when there is no album title, so no bare prefix is shown.
            if (string.IsNullOrEmpty(AlbumTitle))
            {
                return "";
            }
            return "SEARCH_MEDIA_ALBUM_LABEL_PREFIX".Translate() + " " + AlbumTitle;
        }
    }

    [JsonIgnore]
    public string TagsString
    {
        get
        {
            if (Tags == null || !Tags.Any())
            {
                return string.Empty;
            }
            // Only the first tag's name is shown. The remaining count is appended as extra text,
            // so a third of three tags produces no extra name.
            string moreText = MediaFilesPlayerOverviewPageViewModel.GenerateMoreText(Tags.Count);
            return "SEARCH_MEDIA_TAGS_LABEL_PREFIX".Translate() + " " + Tags.FirstOrDefault().Name + moreText;
        }
    }


    [JsonIgnore]
    public string AuthorAndDateString
    {
        get
        {
            // Builds "Creator - date". The separator is added only when both parts exist, so
            // either part can appear alone.
            string x = "";
            var hasCreator = !string.IsNullOrEmpty(Creator?.Name);
            if (hasCreator)
            {
                x += Creator?.Name;
            }
            if (File?.Created != null)
            {
                if (hasCreator)
                {
                    x += " - ";
                }
                x += DateUtils.GetDateAndYear(File.Created);
            }
            return x;
        }
    }

    public AulaMediaFileContent ToAulaMediaFileContent()
    {
        return new AulaMediaFileContent()
        {
            Tags = Tags,
            Title = Title,
            Description = Description,
            File = File ?? ToAulaFileContent(),
            MediaType = MediaType,
            ThumbnailUrl = ThumbnailUrl,
            LargeThumbnailUrl = LargeThumbnailUrl,
            MediumThumbnailUrl = MediumThumbnailUrl,
            SmallThumbnailUrl = SmallThumbnailUrl,
            HasVideoThumbnail = HasVideoThumbnail,
            ExtraSmallThumbnailUrl = ExtraSmallThumbnailUrl
        };
    }

    /// <summary>
    /// Uses ThumbnailUrl as the file URL, so this is not the original media file.
    /// </summary>
    public AulaFileContent ToAulaFileContent()
    {
        return new AulaFileContent()
        {
            Url = ThumbnailUrl,
            Id = Id,
            Name = Name
        };
    }

    public MediaFilesPlayerOverviewPageViewModel GenerateViewModelToViewMedia()
    {
        var media = new AulaMediaResultViewModel(this);
        // Opens the player with just this one media item, so the starting index is 0.
        var vm = new MediaFilesPlayerOverviewPageViewModel(new ObservableCollection<AulaMediaResultViewModel> { media }, overrideDeleteFeature: true, AllowComments, false);
        vm.ChoosingIndexFromAllMedia = 0;
        return vm;
    }

    /// <summary>
    /// Only videos are affected. They are disabled while conversion is processing and marked failed
    /// when it fails.
    /// </summary>
    public bool IsDisabled => ConversionStatus == ConversionStatusEnum.Processing && MediaType == MediaTypeEnumHelpers.ToMediaTypeString(MediaTypeEnum.Video);
    public bool IsFailed => ConversionStatus == ConversionStatusEnum.Failed && MediaType == MediaTypeEnumHelpers.ToMediaTypeString(MediaTypeEnum.Video);
}
