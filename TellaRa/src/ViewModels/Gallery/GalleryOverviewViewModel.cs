/*
 * Holds the state of the gallery album list: paging, filter, sort direction and notification
 * badges. GetAlbumsForUser sets the page first, which sets Index and Limit, and then builds the
 * server filter from the current sort, order, filter and institution code.
 * PopulateAndBindNotification attaches gallery notifications to the loaded Albums and returns the
 * positions of albums whose badge state changed. DeleteNotifications uses the delete list stored
 * on an album to remove both its alert and its badge notifications.
 */
using System;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.Enums;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.Institutions;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Notification;
using I18NPortable;
using TellaRa.Models.Notification.Api;
using TellaRa.DomainService.Gallery;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.ViewModels.Gallery;

public class GalleryOverviewViewModel : BaseViewModel, Interfaces.ICanBeFilteredWithInstitutionCode
{
    readonly GalleryServiceManager _galleryServiceManager = new ();
    readonly NotificationServiceManager _notificationServiceManager = new();
    /// <summary>
    /// Albums are sorted by media creation time, newest first, until the user picks another sort.
    /// </summary>
    private FilterAndSortType _sortType = FilterAndSortType.SortMediaCreatedAt;
    public SortOrderEnum SortOrder { get; set; } = SortOrderEnum.Descending;
    public FilterAndSortType FilterType = FilterAndSortType.FilterAll;
    private int _page;
    public bool ShouldLoadMore { get; set; } = true;
    public List<FilterAndSortCellViewModel> FilterDropdownList;
    public List<FilterAndSortCellViewModel> SortDropdownList;
    public List<SortingCellData> FilteringCellData;
    public List<SortingCellData> SortingCellData;
    readonly GalleryDomainService _galleryDomainService;

    public static string AccessCreateAlbumLabel => "ACCESS_CREATE_ALBUM".Translate();
    public static string ACCESS_SAVE_ALBUM => "ACCESS_SAVE_ALBUM".Translate();
    public static string SELECTION_GALLERY_PAGE_TITLE_TEXT => "GALLERY_TITLE".Translate().ToUpper();
    public string CloseFilterAreaAccessibility => "ACCESSIBILITY_CLOSE_FILTER_AREA".Translate();

    public string CloseSortAreaAccessibility => "ACCESSIBILITY_CLOSE_SORT_AREA".Translate();

    public List<AlbumViewModel> Albums { get; set; }
    public static string NoAlbumText => "GALLERY_NO_ALBUMS".Translate();
    public string SelectedInstitutionCodeForFilter { get ; set; }
    
    public string CurrentFilterTypeText => _galleryDomainService.AlbumCurrentFilterTypeText(FilterType);
    public string CurrentSortTypeText => _galleryDomainService.AlbumCurrentSortTypeText(SortType);

    public FilterAndSortType SortType
    {
        get => _sortType;
        set
        {
            // Choosing the sort type that is already active flips the direction, for example from
            // Descending to Ascending, and keeps the type.
            if (_sortType == value)
            {
                SortOrder = SortOrder == SortOrderEnum.Descending ? SortOrderEnum.Ascending : SortOrderEnum.Descending;
                return;
            }

            _sortType = value;
            // Choosing a new sort type resets the direction to that type's default instead of
            // keeping the previous direction.
            SortOrder = _sortType.HasDescAsDefaultSortingOrder() ? SortOrderEnum.Descending : SortOrderEnum.Ascending;
        }
    }
    
    public bool IsSelectionMode { get; set; }
    public int Page {
        get => _page;
        set
        {
            SetPage(value);      
        } 
    }

    /// <summary>
    /// Pages hold 12 albums and start at zero, so page 3 gives Index 36 and Limit 12.
    /// </summary>
    private void SetPage(int page)
    {
        _page = page;
        Index = page * 12;
        Limit = 12;
    }

    public int Limit { get; private set; }
    public int Index { get; private set; }

    public GalleryOverviewViewModel()
    {
        Albums = new List<AlbumViewModel>();
        ShouldLoadMore = true;
        _galleryDomainService = new GalleryDomainService();
        FilterDropdownList = _galleryDomainService.AlbumFilterDropdownList;
        SortDropdownList = _galleryDomainService.AlbumSortDropdownList;
        FilteringCellData = _galleryDomainService.AlbumFilteringCellData;
        SortingCellData = _galleryDomainService.AlbumSortingCellData;
    }
    /// <summary>
    /// Stays null until PopulateAndBindNotification has run.
    /// </summary>
    public NotificationGalleryListViewModel NotificationListViewModel { get; private set; }

    public List<int> GetIndexesLoadMoreData(List<AlbumViewModel> albums)
    {
        return Utils.GetListIndexesFromOriginalList(Albums, albums);
    }
    
    public async Task<List<AlbumViewModel>> GetAlbumsForUser(int page, bool forceRefresh = false)
    {
        // Set first so that Limit and Index below match the requested page.
        Page = page;
        var filter = new GalleryViewFilter(IsSelectionMode, IsAbleToCreateAlbum)
        {
            Limit = Limit, 
            Index = Index,
            SortOn = _sortType.ToFilterTypeString(),
            OrderDirection = SortOrder.ToSortOrderString(),
            FilterBy = FilterType.ToFilterTypeString(),
            SelectedInstitutionCodeForFilter = SelectedInstitutionCodeForFilter
        };
        return await _galleryServiceManager.GetAlbums(filter, forceRefresh);
    }
    
    public async Task<List<int>> PopulateAndBindNotification()
    {
        NotificationListViewModel = await NotificationDataManager.Instance.GetGalleryViewModel();
        var indexes = new List<int>();
        for (var i = 0; i < Albums.Count; i++)
        {
            var album = Albums[i];
            var albumId = album.Id.GetValueOrDefault();
            // An album with no Id is matched as id 0.
            var notifications = NotificationListViewModel.NotificationGallery.Where(x => x.AlbumId == albumId).ToList();
            // Compares against HasBadge before Notifications is replaced, so the index marks a row
            // whose badge would appear or disappear.
            if (notifications.Any() != album.HasBadge)
            {
                indexes.Add(i);
            }
            album.Notifications = notifications;
            // Every album gets the same full delete list; DeleteNotifications later keeps only the
            // entries for its own album.
            album.DeleteNotifications = NotificationListViewModel.DeleteNotificationsGallery;
        }
        return indexes;
    }
    public async Task DeleteNotifications(AlbumViewModel album)
    {
        var albumId = album.Id.GetValueOrDefault();
        if (album?.DeleteNotifications != null && album.DeleteNotifications.Count != 0)
        {
            // Keeps only gallery-area entries for this album and pairs each notification id with
            // its institution profile id.
            var deleteNotificationParams = album.DeleteNotifications
                .Where(x => x.AlbumId == albumId && x.NotificationArea == NotificationArea.Gallery)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();
            await DeleteNotificationsByType(deleteNotificationParams);
        }
    }
    
    private async Task DeleteNotificationsByType(DeleteNotificationParameter[] deleteNotificationParams)
    {
        // The same parameters are sent twice, first as alerts and then as badges, and the calls
        // run one after the other.
        await _notificationServiceManager.DeleteNotifications(deleteNotificationParams,
            NotificationArea.Gallery, NotificationType.Alert);
        await _notificationServiceManager.DeleteNotifications(deleteNotificationParams,
            NotificationArea.Gallery, NotificationType.Badge);
    }

    /// <summary>
    /// True outside selection mode when at least one of the user's institutions can handle media
    /// for the chosen group. With no group chosen, a null group id is passed to the permission
    /// check.
    /// </summary>
    public bool IsAbleToCreateAlbum => !IsSelectionMode && 
                                       ProfileManager.Instance.GetInstitutions().Any(institution =>
                                           PermissionManager.Instance.CanHandleMedia(GroupManager.Instance.ChoosingGroup?.Id, institution.InstitutionCode));
}
