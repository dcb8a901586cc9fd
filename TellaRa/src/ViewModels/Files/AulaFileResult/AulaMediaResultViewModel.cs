/*
 * Presents one media item for display and editing, built from a gallery DTO, a search result or a
 * generic file DTO. Every constructor that has media content funnels into
 * BindMediaFileContentAndTakeSnapshot. That method copies content, permissions and state, then
 * records a hash of Id, Tags, Title and Description so CheckModelIsDirty can later detect edits.
 * Display properties combine the scanning status, the video conversion status and a pending
 * upload; OverlayText and GetAccessLabel build on the scanning text methods. GetImageUrl picks a
 * thumbnail by size, with fallbacks.
 */
namespace TellaRa.ViewModels.Files.AulaFileResult;

using I18NPortable;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.Attachment;
using TellaRa.Enums;
using TellaRa.Enums.File;
using TellaRa.Enums.Gallery;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.GlobalSearch.Items;

public class AulaMediaResultViewModel : AulaFileResultViewModel, ICanBeSnapshot, IHasTagPermission
{
    private bool _isUploadingPending;

    public static string ACCESS_TITLE => "ACCESS_TITLE".Translate();

    public static string ACCESS_ALBUM_NAME => "ACCESS_ALBUM_NAME".Translate();

    public static string ACCESS_TAGS => "ACCESS_TAGS".Translate();

    public static string ACCESS_CREATER => "ACCESS_CREATER".Translate();

    public static string ACCESS_DESCRIPTION => "ACCESS_DESCRIPTION".Translate();

    public static string ACCESS_ALBUM_DESCRIPTION => "ACCESS_ALBUM_DESCRIPTION".Translate();

    public static string CONVERSION_IN_PROGRESS_FULL_TEXT
        => "GALLERY_CONVERSION_IN_PROGRESS_FULL_TEXT".Translate();

    private static string CONVERSION_IN_PROGRESS_SHORT_TEXT
        => "GALLERY_CONVERSION_IN_PROGRESS_SHORT_TEXT".Translate();

    public static string CONVERSION_FAILED => "GALLERY_CONVERSION_FAILED_TITLE".Translate();

    /// <summary>
    /// Defaults to M; ShouldOverlayViewsUseSmallSize reads it to choose between short and full
    /// overlay texts.
    /// </summary>
    public ThumbnailSizeEnum ThumbnailSize { get; set; } = ThumbnailSizeEnum.M;

    public AulaMediaResultViewModel()
    {
    }

    public AulaMediaResultViewModel(AulaGalleryMediaFileResultDto dto)
    {
        // Id is assigned before binding because the snapshot hash taken at the end of binding
        // includes it.
        Id = dto.Id;
        Creator = dto.Creator;
        Name = dto.File?.Name;
        BindMediaFileContentAndTakeSnapshot(dto);
    }

    public AulaMediaResultViewModel(SearchResultMediaViewModel dto)
    {
        Id = dto.Id;
        Creator = dto.Creator;
        Name = dto.File?.Name;
        BindMediaFileContentAndTakeSnapshot(dto.ToAulaMediaFileContent());
        // These assignments replace what binding set. AllowComments comes straight from the search
        // result, without the communication-block check that binding applies. IsMediaInAlbum
        // follows a non-empty album title instead of an album object. None of these properties is
        // part of the snapshot hash.
        AllowComments = dto.AllowComments;
        CommentCount = dto.CommentCount;
        ConversionStatus = dto.ConversionStatus;
        // A null permission counts as false.
        CurrentUserCanDelete = dto.CurrentUserCanDelete.GetValueOrDefault();
        IsMediaInAlbum = !string.IsNullOrEmpty(dto.AlbumTitle);
    }

    public AulaMediaResultViewModel(AulaFileResultDto dto)
        : base(dto)
    {
        // Without media content the item keeps base-class values and gets an empty tag list.
        if (dto.Media != null)
        {
            BindMediaFileContentAndTakeSnapshot(dto.Media);
        }
        else
        {
            Tags = new List<ProfileRecipientViewModel>();
        }
    }

    public FileScanningStatus ScanningStatus { get; set; }

    /// <inheritdoc cref="AulaFileResultViewModel.IsEnabledBasedOnScanStatus"/>
    public override bool IsEnabledBasedOnScanStatus => AttachmentDomainService
        .IsScanningStatusAvailableOrBypassed(ScanningStatus);

    /// <inheritdoc cref="AulaFileResultViewModel.ShouldShowScanningProcessingSection"/>
    public override bool ShouldShowScanningProcessingSection => AttachmentDomainService
        .IsScanningStatusProcessing(ScanningStatus);

    /// <inheritdoc cref="AulaFileResultViewModel.ShouldShowScanningBlockedSection"/>
    public override bool ShouldShowScanningBlockedSection => AttachmentDomainService
        .IsScanningStatusBlocked(ScanningStatus);

    /// <summary>
    /// Value that shows media is still getting uploaded to server.
    /// In this stage, media is already processed and available locally, but hasn't been uploaded yet.
    /// </summary>
    public bool IsUploadingPending
    {
        get => _isUploadingPending;
        // Only the Available/Pending pair is switched: true turns Available into Pending, false
        // turns Pending back into Available, and any other status is left as it is. The setter is
        // private, so within this class only binding changes it.
        private set
        {
            _isUploadingPending = value;
            Status = _isUploadingPending
                ? Status == FileStatusEnum.Available ? FileStatusEnum.Pending : Status
                : Status == FileStatusEnum.Pending
                    ? FileStatusEnum.Available
                    : Status;
        }
    }

    public bool CurrentUserCanEditMetaData { get; set; }

    public bool CurrentUserCanEditTags { get; set; }

    public bool CurrentUserCanDelete { get; set; }

    public bool CurrentUserCanReport { get; set; }

    public MediaTypeEnum MediaType { get; set; }

    public ConversionStatusEnum ConversionStatus { get; set; }

    public List<ProfileRecipientViewModel> Tags { get; set; }

    public string ThumbnailUrl { get; set; }

    public string LargeThumbnailUrl { get; set; }

    public string MediumThumbnailUrl { get; set; }

    public string SmallThumbnailUrl { get; set; }

    public string ExtraSmallThumbnailUrl { get; set; }

    public bool HasVideoThumbnail { get; set; }

    public bool IsNewMedia { get; set; }

    /// <summary> Make sure that video has its own thumbnail. </summary>
    public bool IsVideoWithThumbnail => MediaType == MediaTypeEnum.Video && HasVideoThumbnail;

    /// <summary>
    /// Returns null, not an empty list, when no profile is loaded or the user is not a guardian.
    /// Otherwise it lists the user's own institution profile first if any tag matches one of the
    /// user's institution profile ids, then each selected child whose id is tagged. Example: tags
    /// for ids 11 and 42, with own id 11 and selected children 42 and 50, give the user's image and
    /// child 42. Tags must not be null here.
    /// </summary>
    public List<ImageViewModel> TagsRelationImageModels
    {
        get
        {
            var list = new List<ImageViewModel>();
            if (ProfileManager.Instance.Profile == null)
            {
                return null;
            }

            if (!ProfileManager.Instance.IsGuardian())
            {
                return null;
            }

            var filteredTags = Tags.Where(x => x.InstitutionProfileId.HasValue).ToList();
            var instProfileIds = ProfileManager.Instance.InstitutionProfileIdList.ToArray();

            if (filteredTags.FirstOrDefault(tag => instProfileIds.Contains((long)tag.InstitutionProfileId!))
                != null)
            {
                // add institution profile
                list.Add(
                    new ImageViewModel(ProfileManager.Instance.Profile.InstitutionProfile));
            }

            // Add tagged children
            list.AddRange(ProfileManager.Instance.SelectedChildren
                .Where(c => filteredTags.Any(tag => c.InstProfileId == tag.InstitutionProfileId))
                .Select(c => new ImageViewModel(c))
                .ToList());
            return list;
        }
    }

    public double? Duration { get; set; }

    protected override string AccessFileType => MediaType.ToAccessString();

    public string Title { get; set; }

    public string Description { get; set; }

    public int CommentCount { get; set; }

    public bool AllowComments { get; set; }

    public bool CanViewComments { get; set; }

    public AulaFileAlbumDto Album { get; set; }

    public bool IsMediaInAlbum { get; set; }

    public bool AllowToEditMetadata => CurrentUserCanEditMetaData;

    public bool AllowToEditTagging => CurrentUserCanEditTags;

    public bool IsVideoConversionProcessing => ConversionStatus == ConversionStatusEnum.Processing
        && MediaType == MediaTypeEnum.Video;

    /// <summary>
    /// A failed conversion is not reported while the file is still being scanned.
    /// </summary>
    public bool IsVideoConversionFailed => ConversionStatus == ConversionStatusEnum.Failed
        && MediaType == MediaTypeEnum.Video
        && ScanningStatus != FileScanningStatus.Processing;

    /// <summary>
    /// Playable only for media types that have a duration, and only once conversion, upload and
    /// scanning all allow it.
    /// </summary>
    public bool IsMediaPlayable => MediaType.HasDuration() && !IsVideoConversionProcessing && !IsUploadingPending
        && IsEnabledBasedOnScanStatus;

    public int? ModelState { get; set; }

    public string OverlayText
    {
        get
        {
            // Priority is scanning in progress, then scan rejection, then video conversion in
            // progress; otherwise the text is empty, and GetAccessLabel then falls back to its own
            // label.
            if (ShouldShowScanningProcessingSection)
            {
                return GetScanningProcessingText(ShouldOverlayViewsUseSmallSize);
            }

            if (ShouldShowScanningBlockedSection)
            {
                return GetScanningBlockedText(ShouldOverlayViewsUseSmallSize);
            }

            return IsVideoConversionProcessing
                ? (ShouldOverlayViewsUseSmallSize
                    ? CONVERSION_IN_PROGRESS_SHORT_TEXT
                    : CONVERSION_IN_PROGRESS_FULL_TEXT)
                : string.Empty;
        }
    }

    /// <summary>
    /// Is thumbnail size small or extra small?
    /// </summary>
    public bool ShouldOverlayViewsUseSmallSize => AttachmentDomainService
        .IsSmallThumbnailSize(ThumbnailSize);

    /// <summary>
    /// Overlay should be show in media conversion or
    /// media is rejected or processing by virus scanner.
    /// </summary>
    public bool ShouldShowOverlay => !IsEnabledBasedOnScanStatus || IsVideoConversionProcessing;

    /// <summary>
    /// IsMediaDownloadable is false for sound whatever the scan result.
    /// </summary>
    public bool IsMediaDownloadable => MediaType != MediaTypeEnum.Sound && IsEnabledBasedOnScanStatus;

    public void MarkModelState()
    {
        // The hash covers only Id, Tags, Title and Description, so changes to other properties
        // never make the model dirty.
        ModelState = ViewModelUtils.Instance.GenerateHashCode(Id, Tags, Title, Description);
    }

    public bool CheckModelIsDirty()
    {
        // Returns false until MarkModelState has run, since there is no snapshot to compare with.
        return ModelState != null &&
               ViewModelUtils.Instance.GenerateHashCode(Id, Tags, Title, Description) != ModelState.Value;
    }

    /// <summary>
    /// Every tag becomes a recipient with PortalRole.Employee and UserRelationType.Others, whoever
    /// the tagged person is. File-level values are copied only when File is present; otherwise
    /// earlier values remain. A loaded profile is required, because AllowComments dereferences it
    /// with the null-forgiving operator.
    /// </summary>
    private void BindMediaFileContentAndTakeSnapshot(AulaMediaFileContent fileContent)
    {
        MediaType = fileContent.MediaTypeEnum;
        Tags = fileContent.Tags.Select(
            t => new ProfileRecipientViewModel(
                null,
                t.Name,
                t.InstitutionCode,
                t.InstitutionName,
                null,
                PortalRole.Employee,
                t.ProfileId,
                t.InstProfileId,
                t.ShortName,
                null,
                UserRelationType.Others,
                new DownloadFileFromAulaArguments(t.ProfilePicture),
                metadata: t.Metadata)).ToList();
        Duration = fileContent.DurationNumber;
        Title = fileContent.Title;
        Description = fileContent.Description;
        if (fileContent.File != null)
        {
            Bucket = fileContent.File.Bucket;
            Key = fileContent.File.Key;
            CreationDate = fileContent.File.Created;
            Url = fileContent.File.Url;
            ScanningStatus = fileContent.File.ScanningStatus;
        }

        ThumbnailUrl = fileContent.ThumbnailUrl;
        LargeThumbnailUrl = fileContent.LargeThumbnailUrl;
        MediumThumbnailUrl = fileContent.MediumThumbnailUrl;
        SmallThumbnailUrl = fileContent.SmallThumbnailUrl;
        ExtraSmallThumbnailUrl = fileContent.ExtraSmallThumbnailUrl;
        HasVideoThumbnail = fileContent.HasVideoThumbnail;
        // Comments are turned off when the user's institution profile has a communication block,
        // even if the content allows them.
        AllowComments = !ProfileManager.Instance.Profile!.InstitutionProfile.CommunicationBlock
                        && fileContent.AllowsComments;
        CanViewComments = fileContent.CanViewComments;
        CurrentUserCanEditMetaData = fileContent.CurrentUserCanEditMetadata;
        CurrentUserCanDelete = fileContent.CurrentUserCanDelete;
        CurrentUserCanReport = fileContent.CurrentUserCanReport;
        CurrentUserCanEditTags = fileContent.CurrentUserCanEditTags;
        if (fileContent is AulaGalleryMediaFileResultDto galleryMediaFileResultDto)
        {
            CommentCount = galleryMediaFileResultDto.CommentCount;
        }

        // Setting this through the property also moves Status between Available and Pending, as
        // the setter describes.
        IsUploadingPending = fileContent.IsUploadingPending;
        ConversionStatus = fileContent.ConversionStatus;
        IsMediaInAlbum = fileContent.Album != null;
        // Taken last so the snapshot reflects the newly bound Tags, Title and Description.
        MarkModelState();
    }

    /// <summary>
    /// Get scanning message when the media is processing.
    /// </summary>
    public override string GetScanningProcessingText(bool isShortForm = true)
    {
        // Returns empty unless scanning is in progress, and also for media types other than image,
        // video and sound.
        if (!ShouldShowScanningProcessingSection)
        {
            return string.Empty;
        }

        switch (MediaType)
        {
            case MediaTypeEnum.Image:
                return isShortForm
                    ? "IMAGE_IS_BEING_PROCESSED_SHORT_TEXT".Translate()
                    : "IMAGE_IS_BEING_PROCESSED_FULL_TEXT".Translate();
            case MediaTypeEnum.Video:
                return isShortForm
                    ? "VIDEO_IS_BEING_PROCESSED_SHORT_TEXT".Translate()
                    : "VIDEO_IS_BEING_PROCESS_FULL_TEXT".Translate();
            case MediaTypeEnum.Sound:
                return isShortForm
                    ? "AUDIO_IS_BEING_PROCESSED_SHORT_TEXT".Translate()
                    : "AUDIO_IS_BEING_PROCESSED_FULL_TEXT".Translate();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Get scanning message when the media is blocked.
    /// </summary>
    public override string GetScanningBlockedText(bool isShortForm = true)
    {
        if (!ShouldShowScanningBlockedSection)
        {
            return string.Empty;
        }

        // The short form is the same for every media type; only the full form varies by type.
        if (isShortForm)
        {
            return "REJECTED_BY_SCAN_SHORT_TEXT".Translate();
        }

        return MediaType switch
        {
            MediaTypeEnum.Image => "IMAGE_REJECTED_BY_SCANNING_FULL_TEXT".Translate(),
            MediaTypeEnum.Video => "VIDEO_REJECTED_BY_SCANNING_FULL_TEXT".Translate(),
            MediaTypeEnum.Sound => "SOUND_REJECTED_BY_SCANNING_FULL_TEXT".Translate(),
            _ => string.Empty
        };
    }

    /// <inheritdoc cref="AulaFileResultViewModel.GetAccessLabel"/>
    public override string GetAccessLabel()
    {
        // Overlay text is returned as it is. The regular label is lower-cased together with its
        // NEW prefix, so a new item gives "new " followed by the base label in lower case.
        if (!string.IsNullOrEmpty(OverlayText))
        {
            return OverlayText;
        }

        return $"{(IsNewMedia ? "NEW".Translate() + " " : string.Empty)}{base.GetAccessLabel()}".ToLower();
    }

    public AttachmentMediaFileUploadArguments ToAttachmentMediaUploadArguments()
    {
        // Tags without an institution profile id are dropped and duplicates are collapsed, so ids
        // [5, null, 5, 7] become [5, 7].
        return new AttachmentMediaFileUploadArguments
        {
            Id = Id,
            Tags = Tags.Select(x => x.InstitutionProfileId).Where(x => x.HasValue).Cast<long>().Distinct().ToList(),
            Name = Name,
            MediaTypeEnum = MediaType,
            Title = Title,
            Description = Description
        };
    }

    public string GetFinalImage(ThumbnailSizeEnum? size) => GetImageUrl(size);

    /// <summary>
    /// A listed size picks its matching thumbnail URL. Any other size, such as Full, and a null
    /// size use the large thumbnail for a video that has one, otherwise Url. An empty pick then
    /// falls back to ThumbnailUrl and finally Url, except for Full, which may return empty.
    /// Example: size S with no small thumbnail but ThumbnailUrl set returns ThumbnailUrl.
    /// </summary>
    public string GetImageUrl(ThumbnailSizeEnum? size)
    {
        var result = string.Empty;

        if (size != null)
        {
            result = size switch
            {
                ThumbnailSizeEnum.L => LargeThumbnailUrl,
                ThumbnailSizeEnum.M => MediumThumbnailUrl,
                ThumbnailSizeEnum.S => SmallThumbnailUrl,
                ThumbnailSizeEnum.XS => ExtraSmallThumbnailUrl,
                _ => IsVideoWithThumbnail ? LargeThumbnailUrl : Url
            };
        }
        else
        {
            result = IsVideoWithThumbnail ? LargeThumbnailUrl : Url;
        }

        // A null size also passes this check, so it gets the same fallback.
        if (size != ThumbnailSizeEnum.Full && string.IsNullOrEmpty(result))
        {
            if (!string.IsNullOrEmpty(ThumbnailUrl))
            {
                return ThumbnailUrl;
            }

            return Url;
        }

        return result;
    }
}
