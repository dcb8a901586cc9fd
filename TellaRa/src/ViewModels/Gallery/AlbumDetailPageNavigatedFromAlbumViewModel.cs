/*
 * Drives an album detail page: it supplies the header text, the overflow menu and the
 * bulk-selection actions from album permissions and the current profile, and it pages album media
 * from the gallery service manager into Attachments. ClearSelectedAndRefreshData resets paging and
 * loads the first page, LoadMore appends the next page, and GetDownloadLinksForEntireAlbum fetches
 * all remaining pages before building download links. GetMedia runs one call at a time behind a
 * one-slot semaphore and marks items as new from album badge notifications.
 * DeleteNewMediaBadgeNotificationsIfNeeded later removes those notifications for the loaded media.
 * An album whose Id is null is treated as the user's tagged album.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.CustomViews.Dropdown;
using TellaRa.DomainService.Gallery;
using TellaRa.Enums;
using TellaRa.Enums.Gallery;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Interfaces.ServiceManager;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.Gallery;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Notification;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.Gallery
{
    public class AlbumDetailPageNavigatedFromAlbumViewModel : AlbumDetailPageViewModel, ICanBeFilteredWithInstitutionCode
    {
        /// <summary>
        /// Once MediasInAlbumCount, taken from the server count on refresh, reaches this value,
        /// AllowToImportMedias turns false and the add-media menu entry disappears.
        /// </summary>
        private const int MediaCountLimitInAlbum = 1000;

        /// <summary>
        /// Static, so every instance of this view model shares one service manager.
        /// </summary>
        private static readonly GalleryServiceManager _galleryServiceManager =
            new GalleryServiceManager();

        private GalleryDomainService _galleryDomainService;

        public List<FilterAndSortCellViewModel> FilterDropdownList;
        public List<FilterAndSortCellViewModel> SortDropdownList;

        public static string ADD_MEDIAS_TEXT => "GALLERY_ADD_MEDIA".Translate();

        /// <summary>
        /// Lets only one GetMedia call run at a time, so the Page and ShouldLoadMore updates do not
        /// interleave with another fetch's paging filter.
        /// </summary>
        private readonly SemaphoreSlim _loadGate;

        public string Description
        {
            get
            {
                // A null Id marks the tagged album, whose text depends on the role. Employee is
                // checked first, and a profile that matches no role gets an empty string.
                if (Album?.Id == null)
                {
                    if (ProfileManager.Instance.IsEmployee())
                    {
                        return "GALLERY_TAGGED_ALBUM_EMPLOYEE_DESCRIPTION".Translate();
                    }

                    if (ProfileManager.Instance.IsGuardian())
                    {
                        return "GALLERY_TAGGED_ALBUM_GUARDIAN_DESCRIPTION".Translate();
                    }

                    if (ProfileManager.Instance.IsChild())
                    {
                        return "GALLERY_TAGGED_ALBUM_CHILD_DESCRIPTION".Translate();
                    }

                    return string.Empty;
                }

                return Album.Description;
            }
        }

        public string ShareWithMoreString
        {
            get
            {
                var totalRecipients = Album?.SharedGroups?.Count;
                // A missing or empty group list counts as 0, which GenerateMoreText turns into an
                // empty suffix.
                return GenerateMoreText(totalRecipients ?? 0);
            }
        }

        public string ShareWithString
        {
            get
            {
                var sharedGroups = Album?.SharedGroups;
                if (sharedGroups == null || !sharedGroups.Any())
                {
                    return string.Empty;
                }

                // Only the first group is named. The other groups are summarised by
                // ShareWithMoreString.
                var firstItem = sharedGroups.First();
                return ISearchRecipientCellDataHelper.GetGroupNames(firstItem);
            }
        }

        string GenerateMoreText(int totalCount)
        {
            // The first group is excluded because ShareWithString names it, so 4 groups give " + 3
            // " plus the translated word, while 0 or 1 group gives an empty string.
            if (totalCount > 1)
            {
                return $" + {totalCount - 1} {"MESSAGE_OTHERS".Translate()}";
            }

            return string.Empty;
        }

        /// <summary>
        /// IsSelectionMode is get-only, so it can be set only here. Album and the select-many
        /// actions are set by the chaining constructor below.
        /// </summary>
        public AlbumDetailPageNavigatedFromAlbumViewModel(bool isSelectionMode)
        {
            IsSelectionMode = isSelectionMode;
            _loadGate = new SemaphoreSlim(1, 1);
        }

        public AlbumDetailPageNavigatedFromAlbumViewModel(
            AlbumViewModel albumViewModel,
            bool isSelectionMode,
            string selectedInstitutionCodeForFilter = null)
            : this(isSelectionMode)

        {
            Album = albumViewModel;
            SelectedInstitutionCodeForFilter = selectedInstitutionCodeForFilter;
            InitializeSelectManyActions();
        }

        public AlbumViewModel Album { get; set; }

        int MediasInAlbumCount { get; set; }

        /// <summary>
        /// This flag sets UserSpecificAlbum in the media filters, the description, whether the tag
        /// view is hidden, and whether every album's new-media notification matches.
        /// </summary>
        bool _isTaggedAlbum => Album.Id == null;

        public override bool IsSelectionMode { get; }

        public bool AllowToOpenEditPage
        {
            get
            {
                // Edit is allowed for the creator or users with edit rights, but never while the
                // profile has a communication block.
                return (AlbumViewModelHelper.IsCreator(Album) || Album.CurrentUserCanEdit)
                       && !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;
            }
        }

        bool AllowToDeleteAlbum => Album.CurrentUserCanDelete;

        /// <summary>
        /// Importing needs four things at once: the page is not in select-many mode, the user has
        /// add rights, the album is below the 1000-item limit, and the profile has no communication
        /// block.
        /// </summary>
        public bool AllowToImportMedias =>
            !IsSelectManyMode
            && Album.CurrentUserCanAddMedia
            && MediasInAlbumCount < MediaCountLimitInAlbum
            && !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;

        /// <summary>
        /// A new filter is built on every access, so it reflects the current Page through
        /// PagingIndex and the current sort and filter choices.
        /// </summary>
        public GetMediaInAlbumFilter MediaFilter =>
            new(IsSelectionMode)
            {
                AlbumId = Album.Id,
                UserSpecificAlbum = _isTaggedAlbum,
                Limit = Limit,
                Index = PagingIndex,
                SortOn = FilterTypeHelpers.ToFilterTypeString(SortType),
                FilterBy = FilterTypeHelpers.ToFilterTypeString(FilterType),
                OrderDirection = SortOrderEnumHelpers.ToSortOrderString(SortOrder),
                SelectedInstitutionCode = SelectedInstitutionCodeForFilter
            };

        public string SelectedInstitutionCodeForFilter { get; set; }


        public void InitializeSelectManyActions()
        {
            // Each action starts with a default Enabled value. The real state is computed each
            // time SelectedManyActions is read.
            _selectedManyActions = new()
            {
                new()
                {
                    Option = MediaSelectManyAction.AddTags,
                    Enabled = new()
                },
                new()
                {
                    Option = MediaSelectManyAction.Download,
                    Enabled = new()
                },
                new()
                {
                    Option = MediaSelectManyAction.Delete,
                    Enabled = new()
                }
            };
        }

        List<MediaActionOptionViewModel> _selectedManyActions { get; set; }

        public override List<MediaActionOptionViewModel> SelectedManyActions
        {
            get
            {
                UpdateEnableStateOfSelectManyActions();
                return _selectedManyActions;
            }
        }

        public override void UpdateEnableStateOfSelectManyActions()
        {
            _selectedManyActions.ForEach(viewModel =>
            {
                var isEnable = IsSelectManyActionEnable(viewModel.Option);
                // The value is written only when it differs, so an unchanged action is not
                // reassigned.
                if (viewModel.Enabled.Value != isEnable)
                {
                    viewModel.Enabled.Value = isEnable;
                }
            });
        }

        bool IsSelectManyActionEnable(MediaSelectManyAction option)
        {
            // The arms cover only the three options created in InitializeSelectManyActions. The
            // switch has no default arm, so any other option throws a switch-expression exception.
            return option switch
            {
                MediaSelectManyAction.AddTags => IsAbleToAddTagsToSelectedMedias,
                MediaSelectManyAction.Delete => IsAbleToDeleteSelectedMedias,
                MediaSelectManyAction.Download => IsAbleToDownloadSelectedMedias
            };
        }

        public override IEnumerable<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>>
            GetMoreActions()
        {
            var menu = new List<SimpleDropdownPickerModel<AlbumDropDownTypeEnum>>();
            // In selection mode the menu is always empty, whatever the permissions.
            if (IsSelectionMode)
            {
                return menu;
            }

            if (AllowToImportMedias)
            {
                menu.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(
                    AlbumDropDownTypeEnum.AddMedias,
                    ADD_MEDIAS_TEXT));
            }

            if (AllowToOpenEditPage)
            {
                menu.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(
                    AlbumDropDownTypeEnum.Edit,
                    "EDIT_ALBUM_TITLE".Translate()));
            }

            // Export is offered only when at least one item has been loaded into Attachments.
            if (Attachments?.Any() == true)
            {
                menu.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(
                    AlbumDropDownTypeEnum.Download,
                    "EXPORT_MEDIA_TITLE".Translate()));
            }

            if (AllowToDeleteAlbum)
            {
                menu.Add(new SimpleDropdownPickerModel<AlbumDropDownTypeEnum>(
                    AlbumDropDownTypeEnum.Delete,
                    "DELETE_ALBUM_TITLE".Translate()));
            }

            return menu;
        }

        [JsonIgnore]
        public bool ShouldHideTagView
        {
            get
            {
                // The tag view is hidden for the tagged album, or when there is no shared group to
                // name.
                return _isTaggedAlbum || string.IsNullOrEmpty(ShareWithString);
            }
        }

        public override string PageTitle => Album?.Title?.ToUpper() ?? string.Empty;

        public override bool OverrideDeletePermission => false;

        public void SetDropdownList()
        {
            // Each call creates a new domain service and replaces both dropdown lists.
            _galleryDomainService = new GalleryDomainService();
            FilterDropdownList = _galleryDomainService.MediaFilterDropdownList;
            SortDropdownList = _galleryDomainService.MediaSortDropdownList;
        }

        async Task<MediaListViewModel> GetMedia(bool forceRefresh = false)
        {
            // ConfigureAwait(false) lets the rest of this method, including the Page and
            // ShouldLoadMore updates, run off the calling context.
            await _loadGate.WaitAsync().ConfigureAwait(false);
            try
            {
                var result = await _galleryServiceManager
                                       .GetMediasInAlbumCachedFor15Minutes(MediaFilter, forceRefresh)
                                       .ConfigureAwait(false)
                             ?? new MediaListViewModel();
                // A null response, a null list and a negative count are normalised here, so
                // callers can use the list and count without null checks.
                result.MediaList ??= new();
                result.MediaCount = Math.Max(0, result.MediaCount);

                // Unviewable items are removed and the count is adjusted before the new flags are
                // set on what remains.
                GalleryFilterUtils.FilterUnviewableMediasAndUpdateMediaCount(result);
                await SetNewIndicatorForMedias(result.MediaList).ConfigureAwait(false);

                if (result.MediaList.Count > 0)
                {
                    return result;
                }

                // An empty page steps Page back, never below 0, and stops paging. For example, if
                // LoadMore raised Page from 2 to 3 and page 3 is empty, Page returns to 2.
                Page = Math.Max(0, Page - 1);
                ShouldLoadMore = false;
                return result;
            }
            finally
            {
                _loadGate.Release();
            }
        }

        public async Task DeleteNewMediaBadgeNotificationsIfNeeded()
        {
            try
            {
                if (IsSelectionMode)
                {
                    return;
                }

                // Only notifications for items currently in Attachments are selected for deletion.
                var deleteNewMediaNotifications = await CreateDeleteNotificationParameters();

                if (deleteNewMediaNotifications.Length == 0)
                {
                    return;
                }

                var response = await ServiceLocator.Current
                    .GetInstance<INotificationServiceManager>()
                    .DeleteNotifications(
                        deleteNewMediaNotifications,
                        NotificationArea.Album,
                        NotificationType.Badge);

                // The call counts as a success only when Success and Data are both true. Otherwise
                // the errors are wrapped and thrown, then caught below and logged as a warning, so
                // this method does not throw to its caller.
                if (response is { Success: true, Data: true })
                {
                    return;
                }

                throw new AggregateException(response.ErrorContainer);
            }
            catch (Exception e)
            {
                e.LogExceptionForReport(
                    "In AlbumDetailPageNavigatedFromAlbumViewModel - DeleteNewMediaBadgeNotificationsIfNeeded, cannot delete new media notifications",
                    LogLevel.Warning);
            }
        }

        async Task<DeleteNotificationParameter[]> CreateDeleteNotificationParameters()
        {
            // The loaded item Ids go into a hash set, so each notification is matched against them
            // in constant time.
            var medias = Attachments.ToList();
            var mediaIds = medias.Select(x => x.Id).ToHashSet();

            var newMedias = await GetNewMediasBadgeNotifications();

            return newMedias
                   .Where(notification => mediaIds.Contains(notification.MediaId))
                   .Select(x => new DeleteNotificationParameter(x.NotificationId,
                       x.InstitutionProfileId))
                   .ToArray();
        }

        async Task SetNewIndicatorForMedias(List<AulaMediaResultViewModel> medias)
        {
            var newMedias = await GetNewMediasBadgeNotifications();
            var newMediaIds = newMedias.Select(x => x.MediaId).ToHashSet();

            medias.ForEach(media =>
            {
                media.IsNewMedia = newMediaIds.Contains(media.Id);
            });
        }

        async Task<List<NotificationContainerViewModel>> GetNewMediasBadgeNotifications() =>
            (await ServiceLocator.Current
                                 .GetInstance<INotificationDataManager>()
                                 .GetBadgeNotificationViewModels(NotificationArea.Album))
                                 .Where(IsNewMediasOfThisAlbum)
                                 .ToList();

        bool IsNewMediasOfThisAlbum(NotificationContainerViewModel notification)
        {
            // A tagged album accepts new-media notifications from any album, while a normal album
            // matches only its own Id.
            return (_isTaggedAlbum || notification.AlbumId == Album.Id)
                   && notification.NotificationEventType == NotificationEventType.NewMedia;
        }

        public override async Task ClearSelectedAndRefreshData(bool forceRefresh = false)
        {
            // Paging is reset before GetMedia so that MediaFilter requests the first page.
            ShouldLoadMore = true;
            Page = 0;
            SelectedMedia.Clear();
            var medias = await GetMedia(forceRefresh);
            if (medias?.MediaList == null)
            {
                return;
            }

            // The current Album is kept when the response has no album or an album without an Id,
            // which preserves the tagged album's null Id.
            Album = medias.Album?.Id == null ? Album : medias.Album;
            MediasInAlbumCount = medias.MediaCount;

            // A refresh replaces the list instead of appending to it.
            Attachments.ReplaceRange(medias.MediaList);
        }

        public override async Task<List<int>> LoadMore()
        {
            if (!ShouldLoadMore)
            {
                return new List<int>();
            }

            // Page is raised before the fetch. GetMedia lowers it again if the page comes back
            // empty.
            Page += 1;
            var medias = (await GetMedia())?.MediaList;
            if (medias == null)
            {
                return new List<int>();
            }

            Attachments.AddRange(medias);

            // Returns the indexes, computed by GetIndexesLoadMoreData, of the items just appended.
            return GetIndexesLoadMoreData(medias);
        }

        public override async Task<DownloadLinkForMedias> GetDownloadLinksForEntireAlbum()
        {
            // files refers to the same collection as Attachments, so the pages appended in the
            // loop below are included in the links.
            var files = Attachments;
            // Fetching starts at the page after the last one loaded. For example, with Page at 1
            // it requests pages 2, 3 and so on until a page comes back empty.
            var currentPage = Page + 1;
            while (ShouldLoadMore)
            {
                // This filter is built with false and an explicit page index, and it is passed
                // straight to the service with a forced refresh. It therefore skips the semaphore,
                // the unviewable-media filtering and the new-item marking that GetMedia does.
                var filter = new GetMediaInAlbumFilter(false)
                {
                    AlbumId = Album.Id,
                    UserSpecificAlbum = _isTaggedAlbum,
                    Limit = Limit,
                    Index = GetPagingIndex(currentPage),
                    SortOn = FilterTypeHelpers.ToFilterTypeString(SortType),
                    FilterBy = FilterTypeHelpers.ToFilterTypeString(FilterType),
                    OrderDirection = SortOrderEnumHelpers.ToSortOrderString(SortOrder),
                    SelectedInstitutionCode = SelectedInstitutionCodeForFilter
                };

                var mediaListViewModel = await _galleryServiceManager
                                               .GetMediasInAlbumCachedFor15Minutes(filter, true);
                // A null or empty page ends the loop. Setting ShouldLoadMore to false also stops
                // any later LoadMore from fetching.
                if (mediaListViewModel?.MediaList?.Any() != true)
                {
                    ShouldLoadMore = false;
                    break;
                }

                Attachments.AddRange(mediaListViewModel.MediaList);
                // Page follows the last page fetched, so paging state stays in step with
                // Attachments.
                Page = currentPage;
                currentPage++;
            }

            return GetDownloadLinks(files);
        }

        public DownloadLinkForMedias GetDownloadLinks(
            ObservableCollection<AulaMediaResultViewModel> files) =>
            GenerateDownloadLink(
                string.IsNullOrEmpty(Album.Title) ? "UNIDENTIFIED".Translate() : Album.Title, files);

        [JsonIgnore]
        public RecipientLabelViewModel GetRecipientLabelViewModel
        {
            get
            {
                var recipientLabel = new RecipientLabelViewModel
                {
                    Recipients =
                        ISearchRecipientCellDataHelper.ConvertLinkedGroupIntoViewModel(
                            Album?.SharedGroups)
                };

                // Each access creates a new label and attaches this view model's text builder to
                // it.
                recipientLabel.GetOverviewDisplayTextWithoutHtml += GetOverviewDisplayTextWithoutHtml;
                return recipientLabel;
            }
        }

        public override async Task<bool> DeleteMedias(long[] mediaIds)
        {
            // The album Id is passed along with the media Ids so the service manager can clear the
            // cache entries for this album.
            return await _serviceManager.DeleteMediaAndClearRelevantCache(
                new()
                {
                    MediaIds = mediaIds
                },
                Album.Id);
        }

        RecipientLabelViewModelTextResultModel GetOverviewDisplayTextWithoutHtml(
            IEnumerable<ISearchRecipientCellData> arg)
        {
            var viewModel = new RecipientLabelViewModelTextResultModel();
            // A length above 3 means ShareWithMoreString holds a real " + N ..." suffix rather
            // than an empty string. That suffix is appended to the first group's name and listed
            // for bold display.
            if (ShareWithMoreString.Length > 3)
            {
                viewModel.Text = ShareWithString + ShareWithMoreString;
                viewModel.BoldTextList = new[]
                {
                    ShareWithMoreString
                };
                return viewModel;
            }

            viewModel.Text = ShareWithString;
            return viewModel;
        }
    }
}
