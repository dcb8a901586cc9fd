/*
 * Backs the media overview page for one album, which is either a regular album or the
 * user-specific tagged album (Album.Id is null). ClearSelectedAndRefreshData resets paging and
 * replaces Attachments with the first page, and LoadMore appends later pages. Both fetch through
 * GetMedia, which builds its request from MediaFilter and, on an empty or failed page, steps Page
 * back and turns ShouldLoadMore off. Album permission flags and the profile's communication block
 * decide which menu actions and select-many actions are offered. GetDownloadLinksForEntireAlbum
 * fetches any pages not yet loaded so the download links cover the whole album.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.Dropdown;
using TellaRa.DomainService.Gallery;
using TellaRa.Enums;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Gallery;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace TellaRa.ViewModels.Gallery
{
    public class AlbumOverviewPageNavigatedFromAlbumViewModel : AlbumOverviewPageViewModel
    {
        /// <summary>
        /// AllowToImportMedias requires MediasInAlbumCount to be below this value, so an album
        /// holding 1000 or more media no longer offers the add-media action.
        /// </summary>
        private const int MediaCountLimitInAlbum = 1000;

        private GalleryDomainService _galleryDomainService;

        public List<FilterAndSortCellViewModel> FilterDropdownList;
        public List<FilterAndSortCellViewModel> SortDropdownList;

        /// <summary>
        /// Leaves Album and the select-many action list unset; the album constructor chains here
        /// and fills both, so the SelectedManyActions getter relies on that constructor having run.
        /// </summary>
        public AlbumOverviewPageNavigatedFromAlbumViewModel(bool isSelectionMode)
        {
            // IsSelectionMode is a get-only override, so it can only be assigned inside a
            // constructor.
            IsSelectionMode = isSelectionMode;
        }

        public static string ADD_MEDIAS_TEXT => "GALLERY_ADD_MEDIA".Translate();

        public string Description
        {
            get
            {
                // A null Album or the tagged album gets role-specific text, checked in the order
                // employee, guardian, child; any other profile gets an empty string.
                if (Album?.Id is null)
                {
                    if (ProfileManager.Instance.IsEmployee()) return "GALLERY_TAGGED_ALBUM_EMPLOYEE_DESCRIPTION".Translate();
                    if (ProfileManager.Instance.IsGuardian()) return "GALLERY_TAGGED_ALBUM_GUARDIAN_DESCRIPTION".Translate();
                    if (ProfileManager.Instance.IsChild()) return "GALLERY_TAGGED_ALBUM_CHILD_DESCRIPTION".Translate();
                    return string.Empty;
                }

                return Album.Description;
            }
        }

        /// <summary>
        /// With 3 shared groups this gives " + 2 " plus the translated word for others; with 0 or 1
        /// group it is empty.
        /// </summary>
        public string ShareWithMoreString => GenerateMoreText(Album?.SharedGroups?.Count ?? 0);

        public string ShareWithString
        {
            get
            {
                // Only the first shared group is named here; the remaining groups are counted in
                // ShareWithMoreString.
                if (Album?.SharedGroups?.Any() != true) return string.Empty;

                return ISearchRecipientCellDataHelper.GetGroupNames(Album.SharedGroups.First());
            }
        }


        private string GenerateMoreText(int totalCount)
        {
            if (totalCount > 1)
            {
                return $" + {totalCount - 1} {"MESSAGE_OTHERS".Translate()}";
            }

            return string.Empty;
        }

        public override async Task ClearSelectedAndRefreshData(bool forceRefresh = false)
        {
            // Paging is reset before the fetch so that MediaFilter requests the first page, even
            // if an earlier GetMedia turned ShouldLoadMore off.
            ShouldLoadMore = true;
            Page = 0;
            SelectedMedia.Clear();

            var response = await GetMedia(forceRefresh);
            // When the response has no media list, the previous Album, count and Attachments stay
            // as they were.
            if (response?.MediaList is null)
            {
                return;
            }

            // A response album without an id, as for the tagged album, does not replace the
            // current Album, so its title and permission flags are kept.
            Album = response.Album?.Id is null ? Album : response.Album;
            MediasInAlbumCount = response.MediaCount;

            // The displayed list is replaced with the first page rather than appended to.
            Attachments.ReplaceRange(response.MediaList);
        }


        public AlbumOverviewPageNavigatedFromAlbumViewModel(AlbumViewModel albumViewModel, bool isSelectionMode) : this(isSelectionMode)
        {
            Album = albumViewModel;
            // Creates the three action entries that SelectedManyActions and
            // UpdateEnableStateOfSelectManyActions read.
            InitializeSelectManyActions();
        }

        //Album can be the tagged album, which returns Id = null and Title = string.Empty
        public AlbumViewModel Album { get; set; }

        public int MediasInAlbumCount { get; set; }

        ///<summary>
        ///Indicates if the album is different from what gets back from the album endpoints
        ///</summary>
        private bool _isTaggedAlbum => Album.Id == null;

        /// <summary>
        /// Set only by the constructors; in selection mode GetMoreActions returns no actions.
        /// </summary>
        public override bool IsSelectionMode { get; }

        /// <summary>
        /// The creator, or a user with edit permission, may open the edit page, but a communication
        /// block on the institution profile always hides it.
        /// </summary>
        public bool AllowToOpenEditPage => (AlbumViewModelHelper.IsCreator(Album) ||
                                           Album.CurrentUserCanEdit) &&
                                           !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;

        private bool AllowToDeleteAlbum => Album.CurrentUserCanDelete;

        /// <summary>
        /// All four conditions must hold: not in select-many mode, permission to add media, below
        /// the media limit and no communication block.
        /// </summary>
        public bool AllowToImportMedias => !IsSelectManyMode && Album.CurrentUserCanAddMedia &&
                                           MediasInAlbumCount < MediaCountLimitInAlbum &&
                                           !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;

        /// <summary>
        /// A new filter is built on every read, so it always carries the current paging index,
        /// sort, filter and order; UserSpecificAlbum is true exactly when the album has no id.
        /// </summary>
        public GetMediaInAlbumFilter MediaFilter => new(IsSelectionMode)
        {
            AlbumId = Album.Id,
            UserSpecificAlbum = _isTaggedAlbum,
            Limit = Limit,
            Index = PagingIndex,
            SortOn = SortType.ToFilterTypeString(),
            FilterBy = FilterType.ToFilterTypeString(),
            OrderDirection = SortOrder.ToSortOrderString()
        };

        public void InitializeSelectManyActions()
        {
            _selectedManyActions = new List<MediaActionOptionViewModel>
            {
                new()
                {
                    Option = MediaSelectManyAction.AddTags,
                    Enabled = new Observable<bool>()
                },
                new()
                {
                    Option = MediaSelectManyAction.Download,
                    Enabled = new Observable<bool>()
                },
                new()
                {
                    Option = MediaSelectManyAction.Delete,
                    Enabled = new Observable<bool>()
                },
            };
        }

        private List<MediaActionOptionViewModel> _selectedManyActions { get; set; }

        public override List<MediaActionOptionViewModel> SelectedManyActions
        {
            get
            {
                // Reading the property refreshes the enabled states first, so callers see states
                // that match the current selection.
                UpdateEnableStateOfSelectManyActions();
                return _selectedManyActions;
            }
        }

        public override void UpdateEnableStateOfSelectManyActions()
        {
            _selectedManyActions.ForEach(viewModel =>
            {
                var isEnabled = IsSelectManyActionEnable(viewModel.Option);
                // Writes only when the state differs, so an unchanged state is never reassigned.
                if (viewModel.Enabled.Value != isEnabled)
                {
                    viewModel.Enabled.Value = isEnabled;
                }
            });
        }

        /// <summary>
        /// The switch has no default arm, so an option other than these three throws at run time.
        /// </summary>
        private bool IsSelectManyActionEnable(MediaSelectManyAction option) => option switch
        {
            MediaSelectManyAction.AddTags => IsAbleToAddTagsToSelectedMedias,
            MediaSelectManyAction.Delete => IsAbleToDeleteSelectedMedias,
            MediaSelectManyAction.Download => IsAbleToDownloadSelectedMedias
        };


        public override IEnumerable<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> GetMoreActions()
        {
            List<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>> result = new();

            // Selection mode offers no menu actions at all.
            if (IsSelectionMode)
                return result;

            if (AllowToImportMedias)
                result.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.AddMedias, ADD_MEDIAS_TEXT));

            if (AllowToOpenEditPage)
                result.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.Edit,
                    "EDIT_ALBUM_TITLE".Translate()));

            // Export is offered only when at least one media item has been loaded.
            if (Attachments?.Any() == true)
                result.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.Download,
                    "EXPORT_MEDIA_TITLE".Translate()));



            if (AllowToDeleteAlbum)
            {
                result.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(AlbumDropDownTypeEnum.Delete,
                    "DELETE_ALBUM_TITLE".Translate()));
            }

            return result;
        }

        /// <summary>
        /// Hidden for the tagged album, or when the album has no shared group to name.
        /// </summary>
        [JsonIgnore]
        public bool ShouldHideTagView => _isTaggedAlbum || string.IsNullOrEmpty(ShareWithString);

        /// <summary>
        /// The tagged album's empty title gives an empty page title.
        /// </summary>
        public override string PageTitle => Album?.Title?.ToUpper() ?? string.Empty;

        public override bool OverrideDeletePermission => false;

        private static readonly GalleryServiceManager _galleryServiceManager = new GalleryServiceManager();

        public void SetDropdownList()
        {
            // A new domain service is created on each call, and both dropdown lists are taken from
            // it.
            _galleryDomainService = new GalleryDomainService();
            FilterDropdownList = _galleryDomainService.MediaFilterDropdownList;
            SortDropdownList = _galleryDomainService.MediaSortDropdownList;
        }

        private async Task<MediaListViewModel> GetMedia(bool forceRefresh = false)
        {
            var mediaResponse = new MediaListViewModel();

            // The call's name indicates a 15-minute cache; forceRefresh is passed through to it.
            var response = await _galleryServiceManager.GetMediasInAlbumCachedFor15Minutes(MediaFilter, forceRefresh);
            if (response?.MediaList?.Any() is true)
            {
                mediaResponse = response;
            }
            else
            {
                // On an empty or failed page, Page steps back one, not below zero, and paging
                // stops; for example, if page 3 comes back empty, Page returns to 2, the last page
                // with data.
                Page = Page - 1 < 0 ? 0 : Page - 1;
                ShouldLoadMore = false;
            }

            return mediaResponse;
        }

        public override async Task<List<int>> LoadMore()
        {
            if (!ShouldLoadMore)
            {
                return new List<int>();
            }

            // Page is advanced before the fetch; if the page is empty, GetMedia steps it back
            // again.
            Page++;

            var response = await GetMedia();
            var tags = response?.MediaList;
            // No media list means nothing is appended and no indexes are returned.
            if (tags is null)
            {
                return new List<int>();
            }

            Attachments.AddRange(tags);

            // The indexes are worked out by GetIndexesLoadMoreData from the items just appended.
            return GetIndexesLoadMoreData(tags);
        }

        public override async Task<DownloadLinkForMedias> GetDownloadLinksForEntireAlbum()
        {
            // files is a copy of Attachments, so the pages appended in the loop below are included
            // in the download links without changing the displayed list.
            var files = new ObservableCollection<AulaMediaResultViewModel>(Attachments);

            // Continues from the page after the last one loaded; with Page at 2, fetching starts
            // at page 3.
            var page = Page + 1;

            // When ShouldLoadMore is already false, every page has been loaded, so the copy of
            // Attachments is used as it is.
            if (ShouldLoadMore)
            {
                while (true)
                {
                    // Matches MediaFilter except that false is passed instead of IsSelectionMode
                    // and the index comes from the local page counter.
                    var request = new GetMediaInAlbumFilter(false)
                    {
                        AlbumId = Album.Id,
                        UserSpecificAlbum = _isTaggedAlbum,
                        Limit = Limit,
                        Index = GetPagingIndex(page),
                        SortOn = SortType.ToFilterTypeString(),
                        FilterBy = FilterType.ToFilterTypeString(),
                        OrderDirection = SortOrder.ToSortOrderString()
                    };

                    var response = await _galleryServiceManager.GetMediasInAlbum(request);
                    // Fetching stops at the first null or empty page, which marks the end of the
                    // album.
                    if (response?.MediaList?.Any() != true) break;

                    foreach (var media in response.MediaList) files.Add(media);

                    page++;
                }
            }


            // Falls back to the fixed text "Unidentified", whereas GetDownloadLinks uses the
            // translated UNIDENTIFIED key.
            var albumTitle = string.IsNullOrEmpty(Album.Title) ? "Unidentified" : Album.Title;
            return GenerateDownloadLink(albumTitle, files);
        }

        /// <summary>
        /// Builds links only for the files passed in, without fetching further pages.
        /// </summary>
        public DownloadLinkForMedias GetDownloadLinks(ObservableCollection<AulaMediaResultViewModel> files)
        {
            var title = string.IsNullOrEmpty(Album.Title) ? "UNIDENTIFIED".Translate() : Album.Title;
            return GenerateDownloadLink(title, files);
        }

        [JsonIgnore]
        public RecipientLabelViewModel GetRecipientLabelViewModel
        {
            get
            {
                var viewModel = new RecipientLabelViewModel
                {
                    Recipients = ISearchRecipientCellDataHelper.ConvertLinkedGroupIntoViewModel(
                        Album?.SharedGroups)
                };


                // Each read creates a new label view model and subscribes the display-text handler
                // to it.
                viewModel.GetOverviewDisplayTextWithoutHtml += GetOverviewDisplayTextWithoutHtml;

                return viewModel;
            }
        }

        public override async Task<bool> DeleteMedias(long[] mediaIds)
        {
            var request = new DeleteMediaParameters
            {
                MediaIds = mediaIds
            };
            // The album id goes with the request so the service manager can clear the matching
            // cached data; for the tagged album that id is null.
            return await _serviceManager.DeleteMediaAndClearRelevantCache(request, Album.Id);
        }

        private RecipientLabelViewModelTextResultModel GetOverviewDisplayTextWithoutHtml(
            IEnumerable<ISearchRecipientCellData> arg)
        {
            var result = new RecipientLabelViewModelTextResultModel();
            // A non-empty ShareWithMoreString always starts with " + " and a count, so it is
            // longer than 3 characters only when there are at least two shared groups; for
            // example, " + 1 " plus the translated word is appended and shown in bold.
            if (ShareWithMoreString.Length > 3)
            {
                result.Text = ShareWithString + ShareWithMoreString;
                result.BoldTextList = new[] { ShareWithMoreString };
            }
            else
            {
                result.Text = ShareWithString;
            }

            return result;
        }
    }
}
