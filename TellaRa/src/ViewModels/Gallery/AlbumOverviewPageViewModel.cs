/*
 * Backs gallery album pages with a paged list of media results, filter and sort state, a
 * multi-select set, and confirm-then-act flows for downloading and deleting. Subclasses supply the
 * title and selection flags, and do all loading through ClearSelectedAndRefreshData, LoadMore and
 * GetDownloadLinksForEntireAlbum. This class turns the chosen page into an item offset and builds
 * download links. Selected items are keyed by their list IndexPath, and the download, tag and
 * delete checks all read that dictionary. Dialogs are resolved from the service locator on each
 * call, while the domain service and service manager are static and shared by every instance.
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
using TellaRa.ViewModels.Message;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.Gallery;

public abstract class AlbumOverviewPageViewModel : BaseViewModel
{
    /// <summary>
    /// Static, so one instance serves every album page; it supplies the sort and filter cell data
    /// and the delete-permission check.
    /// </summary>
    private static readonly GalleryDomainService _galleryDomainService = new GalleryDomainService();
    /// <summary>
    /// Translated once when the type is initialized and then reused by
    /// ShouldContinueDownloadMedias.
    /// </summary>
    private static readonly ConfirmBoxTexts DownloadAlbumContainsAudioWarningText = new ConfirmBoxTexts
    {
        CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
        Description = "MOBILE_DOWNLOAD_ALBUM_CONTAINS_AUDIO_WARNING".Translate()
    };

    /// <summary>
    /// Backing value for Page; only SetPage writes it, which keeps PagingIndex in step.
    /// </summary>
    private int _page;

    protected static readonly GalleryServiceManager _serviceManager = new GalleryServiceManager();
    public RangeObservableCollection<AulaMediaResultViewModel> Attachments { get; set; } = new MainThreadRangeObservableCollection<AulaMediaResultViewModel>();

    /// <summary>
    /// Items per request; the setter is private and nothing here changes it, and GetPagingIndex
    /// multiplies by it.
    /// </summary>
    public int Limit { get; private set; } = 12;

    public FilterAndSortType FilterType = FilterAndSortType.FilterAll;
    private FilterAndSortType _sortType = FilterAndSortType.SortMediaCreatedDate;
    private SortOrderEnum _sortOrder = SortOrderEnum.Descending;
    private bool _isSelectManyMode;

    /// <summary>
    /// Keyed by list position, so a key names a row rather than a media item; every count, warning
    /// and permission check below reads this dictionary.
    /// </summary>
    public Dictionary<IndexPath, AulaMediaResultViewModel> SelectedMedia { get; } = new Dictionary<IndexPath, AulaMediaResultViewModel>();

    public virtual List<MediaActionOptionViewModel> SelectedManyActions { get; } = new List<MediaActionOptionViewModel>();

    public abstract bool OverrideDeletePermission { get; }

    public abstract bool IsSelectionMode { get; }

    public abstract string PageTitle { get; }

    public bool ShouldLoadMore { get; set; }

    public List<SortingCellData> MediaSortingCellData => _galleryDomainService.MediaSortingCellData;

    public List<SortingCellData> MediaFilteringCellData => _galleryDomainService.GetMediaFilteringCellData(FilterType);

    public string CurrentFilterTypeText => _galleryDomainService.MediaCurrentFilterTypeText(FilterType);

    public string CurrentSortTypeText => _galleryDomainService.MediaCurrentSortTypeText(SortType);

    public Action<bool> OnSelectManyModeChanged { get; set; }

    public bool IsSelectManyMode
    {
        get => _isSelectManyMode;
        // Each assignment fires OnSelectManyModeChanged, even when the value is unchanged.
        set
        {
            _isSelectManyMode = value;
            OnSelectManyModeChanged?.Invoke(value);
        }
    }

    public bool IsSelected(IndexPath indexPath) => SelectedMedia?.ContainsKey(indexPath) ?? false;

    /// <summary>
    /// Outside select-many mode only the label is shown; inside it, the selected count is appended
    /// in parentheses.
    /// </summary>
    public string SelectManyString => !IsSelectManyMode ? "ACCESS_SELECT_MANY".Translate() : $"{"ACCESS_SELECT_MANY".Translate()} ({SelectedMedia.Count} {"ACCESS_CHOSEN".Translate()})";

    public virtual void UpdateEnableStateOfSelectManyActions()
    {
    }

    public FilterAndSortType SortType
    {
        get => _sortType;
        // Choosing the current sort type again flips the order, while a new type resets the order
        // to that type's default. For example, if created-date is set with Descending, assigning
        // it again gives Ascending; assigning another type gives Descending only when
        // HasDescAsDefaultSortingOrder is true for it.
        set
        {
            if (_sortType == value)
                _sortOrder = _sortOrder == SortOrderEnum.Descending ? SortOrderEnum.Ascending : SortOrderEnum.Descending;
            else
            {
                _sortType = value;
                _sortOrder = _sortType.HasDescAsDefaultSortingOrder() ? SortOrderEnum.Descending : SortOrderEnum.Ascending;
            }
        }
    }

    public SortOrderEnum SortOrder
    {
        get => _sortOrder;
        // Writes the order directly and skips the toggle logic in SortType.
        set => _sortOrder = value;
    }

    public int Page
    {
        get => _page;
        set => SetPage(value);
    }

    private void SetPage(int page)
    {
        // Example: page 2 with Limit 12 gives PagingIndex 24.
        _page = page;
        PagingIndex = GetPagingIndex(page);
    }

    protected int GetPagingIndex(int page)
    {
        return page * Limit; // One page has 12 items load per request
    }

    /// <summary>
    /// Only SetPage updates this, so it always matches the current Page.
    /// </summary>
    public int PagingIndex { get; private set; }

    public virtual ObservableCollection<AulaMediaResultViewModel> GetMediaData() => Attachments;

    public abstract Task ClearSelectedAndRefreshData(bool forceRefresh = false);

    public abstract Task<List<int>> LoadMore();

    /// <summary>
    /// Passes Attachments as the original list, together with the newly loaded items, to
    /// GetListIndexesFromOriginalList.
    /// </summary>
    public List<int> GetIndexesLoadMoreData(List<AulaMediaResultViewModel> data) => Utils.GetListIndexesFromOriginalList(Attachments, data);

    public static string ShowInfoButtonText => "GALLERY_SHOW_INFO".Translate();

    public static string TagsLabel => $"{"GALLERY_ALBUM_TAGS".Translate()}:";

    public static string SharedWithLabel => $"{"GALLERY_ALBUM_SHARED_WITH".Translate()}: ";

    public static string SharedWithPageTitle => "GALLERY_ALBUM_SHARED_WITH".Translate();

    public static string AccessMoreButtonLabel => "ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL".Translate();

    public static string AccessMoreButtonHint => "ACCESS_GALLERY_DETAILS_MORE_ACTIONS_HINT".Translate();

    public static string AccessShareWithHint => "ACCESS_GALLERY_DETAILS_SHARE_WITH_HINT".Translate();

    public static string GalleryNextString => "GALLERY_NEXT".Translate();

    public static string AddTagsString => "ACCESS_ADD_TAGS".Translate().ToUpperFirstCharacter();

    public static string DownloadString => "EXPORT_MEDIA_TITLE".Translate().ToUpperFirstCharacter();

    public static string DeleteString => "DELETE_ALBUM_TITLE".Translate().ToUpperFirstCharacter();

    public static string AddTagsAccessibilityString => "ACCESS_ADD_TAGS".Translate().ToLower();

    public static string DownloadAccessibilityString => "EXPORT_MEDIA_TITLE".Translate().ToLower();

    public static string DeleteAccessibilityString => "DELETE_ALBUM_TITLE".Translate().ToLower();

    public static string DownloadAlbumConfirmText => "GALLERY_DOWNLOAD_ENTIRE_ALBUM_CONFIRM_TEXT".Translate();

    public string Descending => "ACCESSIBILITY_DESCINDING".Translate();

    public string Ascending => "ACCESSIBILITY_ASCENDING".Translate();

    public string CloseFilterAreaAccessibility => "ACCESSIBILITY_CLOSE_FILTER_AREA".Translate();

    public string CloseSortAreaAccessibility => "ACCESSIBILITY_CLOSE_SORT_AREA".Translate();

    public string CloseMoreMenuAccessibility => "ACCESS_CLOSE_MORE_MENU".Translate();

    /// <summary>
    /// A count above one uses the plural key, while zero and one both use the singular key; the
    /// whole result is upper-cased.
    /// </summary>
    public string SelectedMediaCountString => $"{SelectedMedia.Count} {(SelectedMedia.Count > 1 ? "GALLERY_MEDIA_CHOSEN".Translate() : "GALLERY_MEDIA_CHOSEN_SINGULAR".Translate())}".ToUpper();

    private string DeleteMultiSelectMediasWarning
    {
        get
        {
            // Exactly one selected item uses the singular text, and any other count, zero
            // included, uses the plural; the count fills the format placeholder.
            return SelectedMedia.Count == 1 ? string.Format("GALLERY_DELETE_SINGLE_MEDIA_WARNING".Translate(), SelectedMedia.Count) : string.Format("GALLERY_DELETE_MULTIPLE_MEDIAS_WARNING".Translate(), SelectedMedia.Count);
        }
    }

    /// <summary>
    /// True when at least one selected item is not sound, which matches GenerateDownloadLink
    /// dropping sound files; an empty selection gives false.
    /// </summary>
    protected bool IsAbleToDownloadSelectedMedias => SelectedMedia.Values.Any(x => x.MediaType != MediaTypeEnum.Sound);

    /// <summary>
    /// The count check matters because All on an empty set is true; after it, every selected item
    /// must allow tag editing.
    /// </summary>
    protected bool IsAbleToAddTagsToSelectedMedias => SelectedMedia.Count > 0 && SelectedMedia.Values.All(x => x.CurrentUserCanEditTags);

    public bool IsAbleToDeleteSelectedMedias => _galleryDomainService.AllowToDeleteMedias(SelectedMedia.Values.ToList());

    public async Task<bool> ShouldContinueDeleteMultipleMedias()
        => await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts(DeleteMultiSelectMediasWarning) { IsHtmlText = true, OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle, CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle });

    public virtual IEnumerable<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> GetMoreActions()
    {
        List<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> actions = new List<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>>();

        // Selection mode offers no actions at all.
        if (IsSelectionMode)
        {
            return actions;
        }

        // Download is offered only when media have been loaded into Attachments.
        if (Attachments?.Any() == true)
        {
            actions.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.Download, "EXPORT_MEDIA_TITLE".Translate()));
        }

        return actions;
    }

    public async Task<bool> ShouldContinueDownloadEntireAlbum()
    {
        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
            new ConfirmBoxTexts { Description = DownloadAlbumConfirmText, CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle, OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle });
    }

    public async Task<bool> ShouldContinueDownloadMedias(DownloadLinkForMedias downloadLink)
    {
        // Short-circuits: with no audio it returns true without a dialog; otherwise the user's
        // answer to the audio warning decides.
        return !downloadLink.ContainAnyAudios || await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(DownloadAlbumContainsAudioWarningText);
    }

    public abstract Task<DownloadLinkForMedias> GetDownloadLinksForEntireAlbum();

    protected DownloadLinkForMedias GenerateDownloadLink(string albumName, ObservableCollection<AulaMediaResultViewModel> files)
    {
        // Sound files are left out of AulaFiles, and ContainAnyAudios records whether any were
        // dropped so that ShouldContinueDownloadMedias can warn.
        bool containAnyAudio = files.Any(x => x.MediaType == MediaTypeEnum.Sound);
        return new DownloadLinkForMedias
        {
            ContainAnyAudios = containAnyAudio,
            AulaFiles = files.Where(x => x.MediaType != MediaTypeEnum.Sound).ToArray(),
            AlbumName = albumName
        };
    }

    public async Task<bool> DeleteAlbum(long albumId)
    {
        // Because of the &&, the delete request is sent only after the user confirms; a cancel
        // returns false without calling the service manager.
        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts { Description = "GALLERY_WARNING_DELETE_ALBUM_HTML".Translate(), CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle, IsHtmlText = true })
               && await _serviceManager.DeleteAlbum(new Models.Gallery.GalleryParameters.DeleteAlbumParameters { AlbumIds = new[] { albumId } });
    }

    public virtual async Task<bool> DeleteMedias(long[] mediaIds)
    {
        // Returns the service manager's result for the given ids; subclasses may override this to
        // add their own handling.
        return await _serviceManager.DeleteMediaAndClearRelevantCache(
            new Models.Common.Api.Files.Result.DeleteMediaParameters { MediaIds = mediaIds });
    }

    /// <summary>
    /// Built by GenerateDownloadLink: the non-sound files to download, the album name, and whether
    /// any sound files were left out.
    /// </summary>
    public class DownloadLinkForMedias
    {
        public bool ContainAnyAudios { get; set; }

        public AulaMediaResultViewModel[] AulaFiles { get; set; }

        public string AlbumName { get; set; }
    }
}
