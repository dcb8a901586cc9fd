/*
 * Builds the labels and default option lists for the gallery's album and media toolbars, and
 * decides whether a selection of media can be deleted, downloaded or tagged. The class keeps no
 * state. Each list property and GetMediaFilteringCellData build new objects on every call, so
 * callers can change selection flags freely. Dropdowns use FilterAndSortCellViewModel entries,
 * while cells use SortingCellData entries that also carry display text from
 * FilterTypeHelpers.ToUiString. Album and media lists start from the same defaults: FilterAll is
 * selected, and sorting is on creation time, descending.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Message;
using I18NPortable;

namespace TellaRa.DomainService.Gallery;

/// <summary>
/// The class has no fields, so every result depends only on the arguments and on the translation
/// lookup made at call time.
/// </summary>
public class GalleryDomainService
{
    /// <summary>
    /// FilterAll shows the toolbar's default text rather than its own label.
    /// </summary>
    public  string AlbumCurrentFilterTypeText(FilterAndSortType filterType)
    {
        // For example, FilterMyAlbums is turned into text by ToUiString, while FilterAll uses the
        // translated default key, so an unfiltered toolbar reads as the default label.
        return filterType == FilterAndSortType.FilterAll
            ? "GALLERY_TOOLBAR_FILTER_DEFAULT".Translate()
            : FilterTypeHelpers.ToUiString(filterType);
    }

    /// <summary>
    /// Sort labels have no special case: any sort type goes straight to ToUiString.
    /// </summary>
    public string AlbumCurrentSortTypeText(FilterAndSortType sortType)
    {
        return FilterTypeHelpers.ToUiString(sortType);
    }

    /// <summary>
    /// This applies the same FilterAll rule as the album filter text, but for the media toolbar.
    /// </summary>
    public string MediaCurrentFilterTypeText(FilterAndSortType filterType)
    {
        return filterType == FilterAndSortType.FilterAll
            ? "GALLERY_TOOLBAR_FILTER_DEFAULT".Translate()
            : FilterTypeHelpers.ToUiString(filterType);
    }

    /// <summary>
    /// Like the album sort text, this does a direct ToUiString lookup with no default substitution.
    /// </summary>
    public string MediaCurrentSortTypeText(FilterAndSortType sortType)
    {
        return FilterTypeHelpers.ToUiString(sortType);
    }

    /// <summary>
    /// Each access builds a new list, so a caller changing selection does not alter the defaults.
    /// </summary>
    public List<FilterAndSortCellViewModel> AlbumFilterDropdownList =>
        new()
        {
            new FilterAndSortCellViewModel
            {
                // Selecting the first entry matches AlbumFilteringCellData, so the dropdown and
                // the cells start on the same filter. Album filter entries carry Descending, while
                // the media filter entries use None.
                FilterAndSortType = FilterAndSortType.FilterAll,
                SortOrder = SortOrderEnum.Descending,
                IsSelected = true
            },
            new FilterAndSortCellViewModel
            {
                FilterAndSortType = FilterAndSortType.FilterMyAlbums,
                SortOrder = SortOrderEnum.Descending,
                IsSelected = false
            }
        };

    /// <summary>
    /// The three entries match AlbumSortingCellData in order, type, direction and initial
    /// selection, so both views of album sorting start out the same.
    /// </summary>
    public List<FilterAndSortCellViewModel> AlbumSortDropdownList =>
        new()
        {
            new FilterAndSortCellViewModel
            {
                // Album sorting starts on media creation time, descending; only album name sorts
                // ascending.
                FilterAndSortType = FilterAndSortType.SortMediaCreatedAt, IsSelected = true,
                SortOrder = SortOrderEnum.Descending
            },
            new FilterAndSortCellViewModel
            {
                FilterAndSortType = FilterAndSortType.SortCreatedDate, IsSelected = false,
                SortOrder = SortOrderEnum.Descending
            },
            new FilterAndSortCellViewModel
            {
                FilterAndSortType = FilterAndSortType.SortAlbumName, IsSelected = false,
                SortOrder = SortOrderEnum.Ascending
            }
        };

    /// <summary>
    /// Text is looked up at access time. Here FilterAll shows its own ToUiString label, not the
    /// toolbar default text that AlbumCurrentFilterTypeText gives for it.
    /// </summary>
    public List<SortingCellData> AlbumFilteringCellData =>
        new()
        {
            new SortingCellData
            {
                SortType = FilterAndSortType.FilterAll,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.FilterAll),
                IsSelected = true
            },
            new SortingCellData
            {
                SortType = FilterAndSortType.FilterMyAlbums,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.FilterMyAlbums),
                IsSelected = false
            }
        };

    /// <summary>
    /// Each entry pairs its sort type with the ToUiString label of that same type, so the text
    /// always names the type stored beside it.
    /// </summary>
    public List<SortingCellData> AlbumSortingCellData =>
        new()
        {
            new SortingCellData
            {
                SortType = FilterAndSortType.SortMediaCreatedAt,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.SortMediaCreatedAt),
                SortOrder = SortOrderEnum.Descending,
                IsSelected = true
            },
            new SortingCellData
            {
                SortType = FilterAndSortType.SortCreatedDate,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.SortCreatedDate),
                SortOrder = SortOrderEnum.Descending,
                IsSelected = false
            },
            new SortingCellData
            {
                SortType = FilterAndSortType.SortAlbumName,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.SortAlbumName),
                IsSelected = false,
                SortOrder = SortOrderEnum.Ascending
            }
        };

    /// <summary>
    /// Media sorting offers a single option, so the only possible selection is this entry. It uses
    /// SortMediaCreatedDate, which is a different enum value from the albums' SortMediaCreatedAt.
    /// </summary>
    public List<SortingCellData> MediaSortingCellData =>
        new()
        {
            new SortingCellData
            {
                SortType = FilterAndSortType.SortMediaCreatedDate,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.SortMediaCreatedDate),
                SortOrder = SortOrderEnum.Descending,
                IsSelected = true
            }
        };

    /// <summary>
    /// Unlike the album lists, the selection here follows the current filter; an unknown filter
    /// leaves nothing selected.
    /// </summary>
    public List<SortingCellData> GetMediaFilteringCellData(FilterAndSortType currentFilter)
    {
        return
        [
            new SortingCellData
            {
                // For example, with currentFilter set to FilterMyMedia, this entry gets false and
                // the second gets true. Each of the two listed filters selects exactly one entry.
                SortType = FilterAndSortType.FilterAll,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.FilterAll),
                IsSelected = currentFilter == FilterAndSortType.FilterAll
            },
            new SortingCellData
            {
                SortType = FilterAndSortType.FilterMyMedia,
                Text = FilterTypeHelpers.ToUiString(FilterAndSortType.FilterMyMedia),
                IsSelected = currentFilter == FilterAndSortType.FilterMyMedia
            }
        ];
    }

    public List<FilterAndSortCellViewModel> MediaFilterDropdownList =>
        new()
        {
            new FilterAndSortCellViewModel
            {
                // Filter entries carry no sort direction, so Unknown is used.
                FilterAndSortType = FilterAndSortType.FilterAll,
                SortOrder = SortOrderEnum.None,
                IsSelected = true
            },
            new FilterAndSortCellViewModel
            {
                FilterAndSortType = FilterAndSortType.FilterMyMedia,
                SortOrder = SortOrderEnum.None,
                IsSelected = false
            }
        };

    public List<FilterAndSortCellViewModel> MediaSortDropdownList =>
        new()
        {
            new FilterAndSortCellViewModel
            {
                // The only media sort entry is selected and descending, matching
                // MediaSortingCellData.
                FilterAndSortType = FilterAndSortType.SortMediaCreatedDate, IsSelected = true,
                SortOrder = SortOrderEnum.Descending
            }
        };

    /// <summary>
    /// Deleting needs at least one item and the delete right on every one of them; an empty
    /// selection gives false.
    /// </summary>
    public bool AllowToDeleteMedias(ICollection<AulaMediaResultViewModel>? medias)
    {
        // The checks run left to right, so a null list stops before Count is read. Count > 0 is
        // required because All returns true for an empty collection.
        return medias != null
               && medias.Count > 0
               && medias.All(x => x.CurrentUserCanDelete);
    }

    /// <summary>
    /// For example, a selection of three items with only one downloadable gives true. This differs
    /// from delete and tagging, which need the right on every item.
    /// </summary>
    public bool AllowToDownloadMedias(ICollection<AulaMediaResultViewModel>? medias)
    {
        // Downloading needs only one downloadable item; an empty selection gives false.
        return medias != null && medias.Any(x => x.IsMediaDownloadable);
    }

    /// <summary>
    /// Tagging needs at least one item and the tagging right on every one of them.
    /// </summary>
    public bool AllowToAddTagsToMedias(ICollection<AulaMediaResultViewModel>? medias)
    {
        // This uses the same short-circuit order as the delete check. Without Count > 0, an empty
        // selection would pass the All test.
        return medias != null
               && medias.Count > 0
               && medias.All(x => x.CurrentUserCanEditTags);
    }

    /// <summary>
    /// This filters rather than checks: it returns the items the user may tag, in input order, as a
    /// new list that the caller owns.
    /// </summary>
    public List<IHasTagPermission> GetTaggableItems(ICollection<IHasTagPermission>? hasTagPermissionItems)
    {
        // A null input gives an empty list, never null.
        return hasTagPermissionItems?
                   .Where(x => x.CurrentUserCanEditTags)
                   .ToList() ??
               [];
    }
}
