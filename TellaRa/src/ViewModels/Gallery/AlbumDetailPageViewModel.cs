/*
 * Shared base for gallery album-detail screens. It holds the loaded media list, paging, sort and
 * filter state, and a multi-select set keyed by list position. It also wraps confirmation dialogs
 * around the download and delete actions. Subclasses supply loading, the title, the selection mode
 * and how links for the whole album are obtained; GenerateDownloadLink turns a media collection
 * into the descriptor the download confirmations take. Filter texts and per-selection permissions
 * are delegated to one static domain service shared by every instance. The confirmation methods
 * only return the user's answer, except DeleteAlbum, which also performs the deletion when
 * confirmed.
 */
using System.Collections.ObjectModel;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.CustomViews.Dropdown;
using TellaRa.DomainService.Gallery;
using TellaRa.Enums;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using CommonServiceLocator;

namespace TellaRa.ViewModels.Gallery;

public abstract class AlbumDetailPageViewModel : BaseViewModel
{
    /// <summary>
    /// These are static, so every album-detail view model of any subclass shares one domain service
    /// and one service manager.
    /// </summary>
    private static readonly GalleryDomainService _galleryDomainService = new();
    protected static readonly GalleryServiceManager _serviceManager = new();

    /// <summary>
    /// Only ShouldContinueDownloadMedias uses these texts; they set a description and a cancel
    /// button but no OK text.
    /// </summary>
    private static ConfirmBoxTexts DownloadAlbumContainsAudioWarningText = new ConfirmBoxTexts
    {
        CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
        Description = MobileString.MOBILE_DOWNLOAD_ALBUM_CONTAINS_AUDIO_WARNING
    };

    /// <summary>
    /// GenerateDownloadLink fills this descriptor: ContainAnyAudios looks at every file given,
    /// while AulaFiles keeps only the downloadable ones.
    /// </summary>
    public class DownloadLinkForMedias
    {
        public bool ContainAnyAudios { get; set; }
        public AulaMediaResultViewModel[] AulaFiles { get; set; }
        public string AlbumName { get; set; }
    }

    public abstract bool OverrideDeletePermission { get; }
    public abstract Task ClearSelectedAndRefreshData(bool forceRefresh = false);
    int _page;
    public bool ShouldLoadMore { get; set; } = false;
    public abstract Task<List<int>> LoadMore();
    public List<SortingCellData> MediaSortingCellData => _galleryDomainService.MediaSortingCellData;
    public List<SortingCellData> MediaFilteringCellData => _galleryDomainService.GetMediaFilteringCellData(FilterType);
    public string CurrentFilterTypeText => _galleryDomainService.MediaCurrentFilterTypeText(FilterType);
    public string CurrentSortTypeText => _galleryDomainService.MediaCurrentSortTypeText(SortType);
    public Action<bool> OnSelectManyModeChanged { get; set; }
    bool _isSelectManyMode;
    public abstract bool IsSelectionMode { get; }
    public abstract string PageTitle { get; }

    public bool IsSelectManyMode
    {
        get { return _isSelectManyMode; }
        set
        {
            // The callback fires on every assignment, including one that repeats the current
            // value.
            _isSelectManyMode = value;
            OnSelectManyModeChanged?.Invoke(value);
        }
    }

    /// <summary>
    /// Selection is keyed by list position, so it refers to whatever item currently sits at that
    /// IndexPath.
    /// </summary>
    public bool IsSelected(IndexPath indexPath) => SelectedMedia?.ContainsKey(indexPath) ?? false;

    /// <summary>
    /// With select-many on and 3 items selected, this reads "&lt;select many&gt; (3
    /// &lt;chosen&gt;)"; with it off, the count is omitted.
    /// </summary>
    public string SelectManyString
    {
        get
        {
            if (!IsSelectManyMode)
                return MobileString.ACCESS_SELECT_MANY;
            return $"{MobileString.ACCESS_SELECT_MANY} ({SelectedMedia.Count} {MobileString.ACCESS_CHOSEN})";
        }
    }

    public RangeObservableCollection<AulaMediaResultViewModel> Attachments { get; set; } = new MainThreadRangeObservableCollection<AulaMediaResultViewModel>();
    public FilterAndSortType FilterType = FilterAndSortType.FilterAll;
    FilterAndSortType _sortType = FilterAndSortType.SortMediaCreatedDate;

    /// <summary>
    /// Picking the current sort type again toggles the order. For example, with
    /// SortMediaCreatedDate and Descending, assigning SortMediaCreatedDate again gives Ascending.
    /// Picking a different type resets the order to that type's default.
    /// </summary>
    public FilterAndSortType SortType
    {
        get { return _sortType; }
        set
        {
            if (_sortType == value)
            {
                _sortOrder = _sortOrder == SortOrderEnum.Descending ? SortOrderEnum.Ascending : SortOrderEnum.Descending;
                return;
            }
            _sortType = value;
            _sortOrder = _sortType.HasDescAsDefaultSortingOrder() ? SortOrderEnum.Descending : SortOrderEnum.Ascending;
        }
    }

    SortOrderEnum _sortOrder = SortOrderEnum.Descending;

    public SortOrderEnum SortOrder
    {
        get { return _sortOrder; }
        set
        {
            _sortOrder = value;
        }
    }

    public Dictionary<IndexPath, AulaMediaResultViewModel> SelectedMedia { get; } = new Dictionary<IndexPath, AulaMediaResultViewModel>();
    public virtual void UpdateEnableStateOfSelectManyActions() { }
    public virtual List<MediaActionOptionViewModel> SelectedManyActions { get; } = new List<MediaActionOptionViewModel>();
    public int Limit { get; private set; } = 12;

    /// <summary>
    /// Assigning Page also recomputes PagingIndex, so the two stay in step. Assigning _page
    /// directly would skip that.
    /// </summary>
    public int Page
    {
        get { return _page; }
        set { SetPage(value); }
    }

    void SetPage(int page)
    {
        _page = page;
        PagingIndex = GetPagingIndex(page);
    }

    /// <summary>
    /// The offset is page times 12. For example, page 3 gives PagingIndex 36.
    /// </summary>
    protected int GetPagingIndex(int page) => page * 12;
    public int PagingIndex { get; private set; } = 0;
    public virtual ObservableCollection<AulaMediaResultViewModel> GetMediaData() => Attachments;

    public List<int> GetIndexesLoadMoreData(List<AulaMediaResultViewModel> data) =>
        Utils.GetListIndexesFromOriginalList(Attachments, data);

    public static string ShowInfoButtonText => MobileString.GALLERY_SHOW_INFO;
    public static string TagsLabel => $"{MobileString.GALLERY_ALBUM_TAGS}:";
    public static string SharedWithLabel => $"{MobileString.GALLERY_ALBUM_SHARED_WITH}: ";
    public static string SharedWithPageTitle => $"{MobileString.GALLERY_ALBUM_SHARED_WITH}";
    public static string AccessMoreButtonLabel => MobileString.ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL;
    public static string AccessMoreButtonHint => MobileString.ACCESS_GALLERY_DETAILS_MORE_ACTIONS_HINT;
    public static string AccessShareWithHint => MobileString.ACCESS_GALLERY_DETAILS_SHARE_WITH_HINT;
    public static string GalleryNextString => MobileString.GALLERY_NEXT;
    public static string AddTagsString => MobileString.ACCESS_ADD_TAGS.ToUpperFirstCharacter();
    public static string DownloadString => MobileString.EXPORT_MEDIA_TITLE.ToUpperFirstCharacter();
    public static string DeleteString => MobileString.DELETE_ALBUM_TITLE.ToUpperFirstCharacter();
    public static string AddTagsAccessibilityString => MobileString.ACCESS_ADD_TAGS.ToLower();
    public static string DownloadAccessibilityString => MobileString.EXPORT_MEDIA_TITLE.ToLower();
    public static string DeleteAccessibilityString => MobileString.DELETE_ALBUM_TITLE.ToLower();
    public static string DownloadAlbumConfirmText => MobileString.GALLERY_DOWNLOAD_ENTIRE_ALBUM_CONFIRM_TEXT;
    public string Descending => MobileString.ACCESSIBILITY_DESCINDING;
    public string Ascending => MobileString.ACCESSIBILITY_ASCENDING;
    public string CloseFilterAreaAccessibility => MobileString.ACCESSIBILITY_CLOSE_FILTER_AREA;
    public string CloseSortAreaAccessibility => MobileString.ACCESSIBILITY_CLOSE_SORT_AREA;
    public string CloseMoreMenuAccessibility => MobileString.ACCESS_CLOSE_MORE_MENU;
    public abstract Task<DownloadLinkForMedias> GetDownloadLinksForEntireAlbum();
    /// <summary>
    /// Any count other than above 1 uses the singular text, so 0 reads "0 &lt;singular&gt;"; the
    /// whole string is upper-cased.
    /// </summary>
    public string SelectedMediaCountString => $"{SelectedMedia.Count} {(SelectedMedia.Count > 1 ? MobileString.GALLERY_MEDIA_CHOSEN : MobileString.GALLERY_MEDIA_CHOSEN_SINGULAR)}".ToUpper();

    /// <summary>
    /// The single-media warning is used only for exactly one item; any other count, including 0,
    /// gets the plural text. The count is formatted into the text.
    /// </summary>
    string DeleteMultiSelectMediasWarning => SelectedMedia.Count == 1
       ? string.Format(MobileString.GALLERY_DELETE_SINGLE_MEDIA_WARNING, SelectedMedia.Count)
       : string.Format(MobileString.GALLERY_DELETE_MULTIPLE_MEDIAS_WARNING, SelectedMedia.Count);

    /// <summary>
    /// Each permission is recomputed from the current selection on every read.
    /// </summary>
    protected bool IsAbleToDownloadSelectedMedias => _galleryDomainService.AllowToDownloadMedias(SelectedMedia.Values);
    protected bool IsAbleToAddTagsToSelectedMedias => _galleryDomainService.AllowToAddTagsToMedias(SelectedMedia.Values);
    public bool IsAbleToDeleteSelectedMedias => _galleryDomainService.AllowToDeleteMedias(SelectedMedia.Values);

    /// <summary>
    /// The dialog shows the warning as HTML, and the method returns true only if the user confirms.
    /// </summary>
    public async Task<bool> ShouldContinueDeleteMultipleMedias()
        => await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts(DeleteMultiSelectMediasWarning)
        {
            IsHtmlText = true,
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        });

    /// <summary>
    /// Selection mode always yields an empty menu. Otherwise the Download entry appears only when
    /// at least one attachment is loaded.
    /// </summary>
    public virtual IEnumerable<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> GetMoreActions()
    {
        List<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> TempResult = new();
        if (IsSelectionMode)
            return TempResult;
        if (Attachments != null && Attachments.Any())
            TempResult.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.Download, MobileString.EXPORT_MEDIA_TITLE));
        return TempResult;
    }

    public async Task<bool> ShouldContinueDownloadEntireAlbum()
        => await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
        {
            Description = DownloadAlbumConfirmText,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
        });

    /// <summary>
    /// This short-circuits: with no audio it returns true without showing a dialog. With audio, it
    /// returns the user's answer to the audio warning.
    /// </summary>
    public async Task<bool> ShouldContinueDownloadMedias(DownloadLinkForMedias downloadLink)
        => !downloadLink.ContainAnyAudios
        || await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(DownloadAlbumContainsAudioWarningText);

    protected static DownloadLinkForMedias GenerateDownloadLink(string albumName, ObservableCollection<AulaMediaResultViewModel> files)
    {
        // This checks every file, not just the downloadable ones, so a sound file that can't be
        // downloaded still triggers the audio warning.
        var containAudios = files.Any(x => x.MediaType == MediaTypeEnum.Sound);

        var aulaFiles = files.Where(x => x.IsMediaDownloadable).ToArray();

        var getResult = new DownloadLinkForMedias
        {
            ContainAnyAudios = containAudios,
            AulaFiles = aulaFiles,
            AlbumName = albumName
        };

        return getResult;
    }

    /// <summary>
    /// Returns false without calling the server when the user declines. Otherwise it returns the
    /// service manager's result for deleting this single album id.
    /// </summary>
    public async Task<bool> DeleteAlbum(long albumId)
    {
        if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
             new ConfirmBoxTexts
             {
                 Description = MobileString.GALLERY_WARNING_DELETE_ALBUM_HTML,
                 CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                 IsHtmlText = true
             }))
        {
            return await _serviceManager.DeleteAlbum(new Models.Gallery.GalleryParameters.DeleteAlbumParameters { AlbumIds = new long[] { albumId } });
        }
        return false;
    }

    /// <summary>
    /// Passes the ids through unchanged; the manager call also clears related cache, per its name.
    /// </summary>
    public virtual async Task<bool> DeleteMedias(long[] mediaIds)
        => await _serviceManager.DeleteMediaAndClearRelevantCache(new Models.Common.Api.Files.Result.DeleteMediaParameters { MediaIds = mediaIds });
}
