/*
 * Loads the common files list page by page from the document service, drops files whose scan is
 * blocked, and attaches document badge notifications to each row. RefreshData resets to page 0 and
 * replaces the list under a single-thread queue lock, while LoadMoreData advances the page and
 * appends. Every request sends the sort chosen in Sorts and the current Page, so a sort change
 * only shows after the next refresh. DeleteNotification removes one row's badge notifications
 * through the notification service.
 */
using TellaRa.Enums.Document;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Document.Results;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Document.CommonFiles.Overview
{
    public class CommonFilesOverviewViewModel: BaseViewModel
    {
        private readonly DocumentServiceManager _documentServiceManager;
        private readonly NotificationServiceManager _notificationServiceManager;
        public List<CommonFileSimpleViewModel> CommonFiles { get; } = new List<CommonFileSimpleViewModel>();
        public CommonFileSortViewModel Sorts { get; } = new CommonFileSortViewModel();
        /// <summary>
        /// Serialises RefreshData; when CanContinueAndAwaitLock returns false the refresh returns
        /// without touching the list.
        /// </summary>
        private readonly SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();

        public CommonFilesOverviewViewModel()
        {
            _documentServiceManager = new DocumentServiceManager();
            _notificationServiceManager = new NotificationServiceManager();
        }

        private int Page { get; set; }
        public bool ShouldLoadMore { get; set; }

        public async Task RefreshData()
        {
            // The return comes before the try, so Release in the finally block only runs for a
            // caller that actually obtained the lock.
            var canContinue = await _singleThreadQueue.CanContinueAndAwaitLock();
            if (!canContinue)
                return;

            try
            {
                Page = 0;
                ShouldLoadMore = true;
                GetCommonFilesArguments arguments = GenerateGetCommonFilesArguments(); 
                GetCommonFilesResult result = await _documentServiceManager.GetCommonFiles(arguments);

                // The list is cleared only after the fetch returns, so old rows stay during the
                // request; if the first page yields no visible files the list ends empty, loading
                // more is switched off and no notifications are bound.
                CommonFiles.Clear();
                var newFutureItems = GenerateVisibleCommonFileViewModels(result);
                if (newFutureItems.Count == 0)
                {
                    ShouldLoadMore = false;
                    return;
                }

                CommonFiles.AddRange(newFutureItems);
                await BindNotification();
            }
            finally
            {
                _singleThreadQueue.Release();
            }
        }

        /// <summary>
        /// Returns the positions in CommonFiles of the rows just appended so the caller can insert
        /// only those.
        /// </summary>
        public async Task<List<int>> LoadMoreData()
        {
            Page++;
            var arguments = GenerateGetCommonFilesArguments();
            GetCommonFilesResult result = await _documentServiceManager.GetCommonFiles(arguments);

            var additionalItems = GenerateVisibleCommonFileViewModels(result);
            if (additionalItems.Count == 0)
            {
                ShouldLoadMore = false;
                // An empty page rolls the counter back, so the next call asks for the same page
                // again; e.g. Page 1 becomes 2, page 2 is empty, Page returns to 1.
                Page--;
                return new List<int>();
            }

            CommonFiles.AddRange(additionalItems);
            await BindNotification();
            // Indexes are taken from the full list after the append and after notifications were
            // rebound.
            var newlyAddedIndexes = this.Utils.GetListIndexesFromOriginalList(CommonFiles, additionalItems);
            return newlyAddedIndexes;

        }

        private static List<CommonFileSimpleViewModel> GenerateVisibleCommonFileViewModels(GetCommonFilesResult result)
        {
            // A null result gives an empty list. Blocked files are filtered after the fetch, so a
            // page whose files are all blocked counts as empty and stops further loading.
            return result?.CommonFiles.Select(d => new CommonFileSimpleViewModel(d)).Where(x => !x.ShouldShowScanningBlockedSection).ToList() ?? new List<CommonFileSimpleViewModel>();
        }

        /// <summary>
        /// Matches notifications to rows by common file id and returns the indexes whose badge
        /// state flipped; e.g. a row with no notifications that now has one is reported, while
        /// every row gets its list replaced either way.
        /// </summary>
        public async Task<List<int>> BindNotification()
        {
            var notificationList = (await NotificationDataManager.Instance.GetDocumentNotificationListViewModel())
                .CommonFileViewModelNotifications.ToList();

            List<int> itemChanged = new List<int>();
            for (var i = 0; i < CommonFiles.Count; i++)
            {
                var commonFile = CommonFiles[i];
                var notification = notificationList.Where(x => x.CommonFileId == commonFile.CommonFileDto.Id).ToList();
                // Compared before the new list is assigned, because HasBadge reads Notifications;
                // swapping these steps would make every comparison equal.
                if (notification.Any() != commonFile.HasBadge)
                {
                    itemChanged.Add(i);
                }
                commonFile.Notifications = notification;
            }

            return itemChanged;
        }

        public async Task DeleteNotification(CommonFileSimpleViewModel document)
        {
            // Nothing is sent when the row has no notifications; otherwise all of them go in one
            // call as badge notifications of the documents area. The row's own Notifications list
            // is left as it is.
            if (document.Notifications.Any())
            {
                var param = document.Notifications.Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();
                await _notificationServiceManager.DeleteNotifications(param, NotificationArea.Documents, NotificationType.Badge);
            }
        }

        private GetCommonFilesArguments GenerateGetCommonFilesArguments()
        {
            return new GetCommonFilesArguments
            {
                SortOrder = Sorts.ChosenSortType.SortOrder,
                SortType = Sorts.ChosenValue,
                Page = Page
            };
        }

        public static string SORT_BTN_TXT => "MESSAGE_TOOLBAR_SORT_DIVIDER".Translate().ToUpper();
    }
}
