/*
 * Drives the message overview list: it loads the threads of the current folder or common inbox one
 * page at a time, or runs a message search with the same filter, sort and page state. The
 * presenter set through SetPresenter is told about loading, filter, sort and search changes and
 * receives the rows of expanded bundles. Every presenter call is null-conditional, so the view
 * model also works before any presenter is attached. Page and ShouldLoadMoreMessages carry paging
 * state from one call to the next, so a fresh load must come before load-more calls. Thread
 * actions update the local cells only after the service reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Messages;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.Utils;
using TellaRa.Utils.TaskScheduler;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.ViewModels.Notification;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.Message
{
    /// <summary>
    /// The messages overview: the threads of the current inbox and folder, page by page, filtered,
    /// sorted or searched, and the actions on chosen threads (mark, mute, read, delete).
    /// </summary>
    public class MessageOverviewPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Default construction creates this manager and the folder manager; tests or callers can
        /// pass their own through the second constructor.
        /// </summary>
        private readonly MessageServiceManager _messageServiceManager;
        private readonly FolderServiceManager _folderServiceManager;
        /// <summary>
        /// Receives the view callbacks; it may stay null.
        /// </summary>
        private IMessageOverviewPageViewModel _presenter;
        /// <summary>
        /// Running count of search results received since the first search page, compared with the
        /// total hits to decide whether another page exists.
        /// </summary>
        private int _searchResultsLoaded;

        /// <summary>
        /// Each text is translated on every read, so a language change shows up without rebuilding
        /// the view model.
        /// </summary>
        public static string Ascending => "SORT_ASCENDING".Translate();
        public static string Descending => "SORT_DESCENDING".Translate();
        public static string AccessFilterChosen => "ACCESS_FILTER_CHOSEN".Translate();
        /// <summary>
        /// The leading space lets the text follow a number directly, as
        /// AccessFolderWithNotification does.
        /// </summary>
        public static string AccessNotification => " " + "ACCESS_NOTIFICATIONS".Translate();
        public static string AccessFolderListText => "ACCESS_FOLDER_LIST".Translate();
        public static string AccessDeleteBtnText => "ACCESS_DELETE_BUTTON".Translate();
        public static string AccessCloseBtnText => "ACCESS_CLOSE".Translate();
        public static string AccessMoveBtnText => "ACCESS_MOVE_BUTTON".Translate();
        public static string AccessMarkBtnText => "ACCESS_MARK_BUTTON".Translate();
        public static string AccessCreateAutoReplyText => "ACCESS_CREATE_AUTOREPLY".Translate();
        public static string AccessCreateMessageText => "ACCESS_CREATE_MESSAGE".Translate();
        public static string AccessChooseFolderText => "ACCESS_CHOOSE_FOLDER".Translate();
        public static string ReadBtnLabel => "MESSAGE_MARK_AS_READ".Translate();
        public static string UnReadBtnLabel => "MESSAGE_MARK_AS_UNREAD".Translate();
        public static string MarkBtnText => "MESSAGE_MARK".Translate();
        public static string UnMarkBtnText => "MESSAGE_UNMARK".Translate();
        public static string MoreBtnText => "MESSAGE_MORE".Translate();
        public static string DeleteBtnText => "MESSAGE_DELETE".Translate();
        public static string MembersText => "MESSAGE_COMMON_INBOX_MEMBERS".Translate();

        /// <summary>
        /// Messages may be written by anyone whose communication is not blocked.
        /// </summary>
        public static bool IsAllowedToSendMessage => !IsCommunicationBlock;

        /// <summary>
        /// Counts as not blocked when the profile or its institution profile is missing.
        /// </summary>
        public static bool IsCommunicationBlock => ProfileManager.Instance.Profile?.InstitutionProfile?.CommunicationBlock ?? false;

        public static bool CanAccessFoldersAndInboxesOptions => PermissionManager.Instance.CanAccessFolder();

        /// <summary>
        /// Gives the same value as CanAccessFoldersAndInboxesOptions under a second name.
        /// </summary>
        public static bool CanAccessToFolderAndCommonInbox => CanAccessFoldersAndInboxesOptions;

        public MessageOverviewPageViewModel() : this(new MessageServiceManager(), new FolderServiceManager())
        {
        }

        public MessageOverviewPageViewModel(MessageServiceManager messageServiceManager, FolderServiceManager folderServiceManager)
        {
            _messageServiceManager = messageServiceManager;
            _folderServiceManager = folderServiceManager;
            // The folder view model shares the folder manager passed in, so folder requests and
            // thread requests use the same instances.
            FolderViewModel = new MessageFolderViewModel(true, folderServiceManager);
        }

        public MessageFolderViewModel FolderViewModel { get; }

        /// <summary>
        /// The list is refreshed when it has not been touched for a minute.
        /// </summary>
        public AulaTaskScheduler RefreshTaskScheduler { get; } = new AulaTaskScheduler(TimeSpan.FromMinutes(1));

        /// <summary>
        /// Reading starts with all threads, newest first by date; SetInitialFilterSort can restore
        /// another state.
        /// </summary>
        private FilterAndSortType _filter = FilterAndSortType.FilterAll;
        private FilterAndSortType _sortType = FilterAndSortType.SortDate;
        private bool _searchActive;

        /// <summary>
        /// The presenter is notified on every set, even when the value does not change.
        /// </summary>
        public FilterAndSortType Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                _presenter?.OnFilterChanged(value);
            }
        }

        /// <summary>
        /// Choosing the sort that is already chosen turns its direction around.
        /// </summary>
        public FilterAndSortType SortType
        {
            get => _sortType;
            set
            {
                // For example, with date sort descending, choosing date again gives ascending;
                // choosing another sort type keeps the current direction.
                if (_sortType == value)
                {
                    SortOrder = SortOrder == SortOrderEnum.Descending ? SortOrderEnum.Ascending : SortOrderEnum.Descending;
                }
                _sortType = value;
                _presenter?.OnSortChanged(value, SortOrder);
            }
        }

        public SortOrderEnum SortOrder { get; set; } = SortOrderEnum.Descending;

        /// <summary>
        /// Switching search on or off only notifies the presenter; the next GetThreadList call
        /// decides which source is read.
        /// </summary>
        public bool SearchActive
        {
            get => _searchActive;
            set
            {
                _searchActive = value;
                _presenter?.OnSearchActiveChanged(value);
            }
        }
        /// <summary>
        /// Index of the next page to request; it is reset to 0 by a fresh load and advanced after
        /// each page that arrives.
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// Set from the last page received, by the server flag for threads and by the hit count for
        /// searches.
        /// </summary>
        public bool ShouldLoadMoreMessages { get; private set; }
        /// <summary>
        /// The row of the thread open beside the list, used by CheckIfCellSelected.
        /// </summary>
        public MessageOverviewCellData FocusingCell { get; set; }

        public long? CommonInboxId => FolderViewModel.CurrentCommonInboxId;
        public string CurrentFolderName => FolderViewModel.CurrentFolder?.Name;
        public string FolderName => CurrentFolderName;
        /// <summary>
        /// Null outside a common inbox; inside one, the current folder name stands for the inbox.
        /// </summary>
        public string CommonInboxName => FolderViewModel.IsInCommonInBox ? CurrentFolderName : null;

        public string CurrentFilterText => Filter.ToUiString();
        public string CurrentSortTypeText => SortType.ToUiString();
        public string SearchBarPlaceholderText => "MESSAGE_SEARCH_PLACEHOLDER".Translate();
        /// <summary>
        /// The empty-list text follows whether a search is active.
        /// </summary>
        public string EmptyListMessage => SearchActive ? "MESSAGE_SEARCH_NO_THREADS".Translate() : "MESSAGE_NO_THREADS".Translate();

        /// <summary>
        /// An auto reply answers for the user's own mailbox, so it is offered outside common inboxes
        /// only.
        /// </summary>
        public bool ShouldShowAutoReplyBtn => !FolderViewModel.IsInCommonInBox;

        /// <summary>
        /// The unread threads of the folder being viewed, as its badge counted them; 0 without a
        /// count.
        /// </summary>
        public int BadgeNumberOfCurrentFolder =>
            int.TryParse(FolderViewModel.CurrentFolder?.NotificationBadges, out var count) ? count : 0;

        public string BadgeNumberOfCurrentFolderFormattedString => BadgeNumberOfCurrentFolder.ToString();
        /// <summary>
        /// With a badge of 3 this gives the number, then a space, then the translated notifications
        /// text.
        /// </summary>
        public string AccessFolderWithNotification => BadgeNumberOfCurrentFolder + AccessNotification;

        /// <summary>
        /// Both draft stores are resolved from the service locator on each access rather than kept
        /// in a field.
        /// </summary>
        public ISQLiteMessageThreadDraftManager DbThreadManager => ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>();
        public ISQLiteMessageDraftManager DbMessageManager => ServiceLocator.Current.GetInstance<ISQLiteMessageDraftManager>();

        /// <summary>
        /// Replaces any earlier presenter; passing null detaches the view.
        /// </summary>
        public void SetPresenter(IMessageOverviewPageViewModel presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Restores the saved state before the view exists, so the presenter is not told.
        /// </summary>
        public void SetInitialFilterSort(FilterAndSortType filter, FilterAndSortType sortType, SortOrderEnum sortOrder)
        {
            // Writing the backing fields skips the SortType setter, so restoring the same sort
            // type does not flip the direction.
            _filter = filter;
            _sortType = sortType;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// One page of threads; the page counter moves on after each page, and a fresh load (not a
        /// load-more) starts again at the first page. A search asks the message search instead of
        /// the thread list.
        /// </summary>
        public async Task<List<MessageOverviewCellData>> GetThreadList(bool viewModelSearchActive, string searchKeyWord, CancellationToken cancellationToken,
            bool isAdvancedSearchActive = false, MessageFilterViewModel advancedSearchData = null, bool isRequestingLoadMore = false)
        {
            // A load-more keeps Page as the previous load left it, so the next page follows the
            // last one received.
            if (!isRequestingLoadMore)
            {
                Page = 0;
            }

            // StopLoading runs in the finally block, so the loading indicator ends even when the
            // request throws or is cancelled.
            _presenter?.StartLoading();
            try
            {
                return viewModelSearchActive
                    ? await SearchThreads(searchKeyWord, cancellationToken, isAdvancedSearchActive ? advancedSearchData : null)
                    : await LoadThreads(cancellationToken);
            }
            finally
            {
                _presenter?.StopLoading();
            }
        }

        private async Task<List<MessageOverviewCellData>> LoadThreads(CancellationToken cancellationToken)
        {
            // The request is built from the current inbox, folder, filter, sort and page, so
            // changing any of them and loading again starts a different list.
            var arguments = new GetThreadListArguments(CommonInboxId, FolderViewModel.FolderIdOfCurrentFolder)
            {
                FilterType = Filter,
                SortType = SortType,
                SortOrder = SortOrder,
                Page = Page
            };
            var response = await _messageServiceManager.GetThreadList(arguments, cancellationToken);
            // Null tells the caller that nothing usable arrived; Page and ShouldLoadMoreMessages
            // are left unchanged, so a retry asks for the same page.
            if (cancellationToken.IsCancellationRequested || response?.Data == null)
            {
                return null;
            }

            ShouldLoadMoreMessages = response.Data.MoreMessagesExist;
            Page++;
            // Every thread row is built as a regular message; a missing thread list gives an empty
            // list rather than null.
            return response.Data.Threads?.Select(t => new MessageOverviewCellData(t, BundledMessageType.IsRegularMessage)).ToList()
                   ?? new List<MessageOverviewCellData>();
        }

        private async Task<List<MessageOverviewCellData>> SearchThreads(string keyword, CancellationToken cancellationToken, MessageFilterViewModel advancedFilter)
        {
            // The search uses the same filter, sort, page, inbox and folder as the plain list,
            // with the keyword added.
            var request = new SearchMessageRequestModel
            {
                Keyword = keyword,
                Filter = Filter,
                SortType = SortType,
                SortOrder = SortOrder,
                Page = Page,
                CommonInboxId = CommonInboxId,
                FolderId = FolderViewModel.FolderIdOfCurrentFolder
            };
            // Advanced criteria are added only when GetThreadList passed them, which it does only
            // when advanced search is active.
            if (advancedFilter != null)
            {
                request = request.AddAdvancedFilter(advancedFilter);
            }

            // A new search service manager is created for each search request.
            var response = await new SearchServiceManager().SearchForMessages(request, cancellationToken);
            if (cancellationToken.IsCancellationRequested || response?.Data == null)
            {
                return null;
            }

            // A missing result list counts as zero results, so paging still ends cleanly.
            var results = response.Data.Results ?? new List<Models.Search.SearchResultItems.Messages.SearchResultMessageMessageModuleItem>();
            // On the first page the count starts again. For example, with 45 total hits, pages of
            // 20, 20 and 5 give counts of 20, 40 and 45.
            _searchResultsLoaded = (Page == 0 ? 0 : _searchResultsLoaded) + results.Count;
            // In that example, more is true after 20 and after 40 and false after 45, since 45 is
            // not above 45; an empty page also stops paging whatever the total says.
            ShouldLoadMoreMessages = results.Any() && response.Data.TotalHits > _searchResultsLoaded;
            Page++;
            // Result rows take the current folder id so they are tied to the folder the search ran
            // in.
            return results.Select(r => new MessageOverviewCellData(r, FolderViewModel.FolderIdOfCurrentFolder)).ToList();
        }

        public Task<MessageThreadSubscription> GetThreadById(long threadId)
        {
            // Looks the thread up in the context of the current inbox and folder.
            return _messageServiceManager.GetThreadById(threadId, CommonInboxId, FolderViewModel.FolderIdOfCurrentFolder);
        }

        /// <summary>
        /// The thread of a bundle with the bundle's header state; the thread is null when the bundle
        /// no longer holds it.
        /// </summary>
        public async Task<UpdateBundleMessageDto> GetBundledMessage(long bundleId, long threadId, CancellationToken ctoken)
        {
            // A failed or cancelled response becomes an empty thread list, so this method still
            // returns a result.
            var response = await _messageServiceManager.GetThreadsInBundleList(new GetThreadsInBundleArguments(bundleId), ctoken);
            var threads = response?.Data?.Threads ?? new List<MessageThreadSubscription>();
            // With no threads the thread is null, every flag is false and the date is
            // DateTime.MinValue. DefaultIfEmpty keeps Max from throwing on an empty list, and
            // muted needs at least one thread because All is true on an empty list.
            return new UpdateBundleMessageDto
            {
                Thread = threads.FirstOrDefault(t => t.Id == threadId),
                IsMarked = threads.Any(t => t.Marked),
                IsMuted = threads.All(t => t.Muted) && threads.Any(),
                IsUnread = threads.Any(t => !t.Read),
                IsSensitive = threads.Any(t => t.Sensitive),
                LastestMessageDate = threads.Select(t => t.LatestMessage?.SendDateTime ?? DateTime.MinValue).DefaultIfEmpty(DateTime.MinValue).Max()
            };
        }

        /// <summary>
        /// Loads the threads of a bundle header and hands them to the view under the header.
        /// </summary>
        public async Task GetBundledMessageForMessage(MessageOverviewCellData bundleHeader, CancellationToken ctoken)
        {
            // The header row's subscription id serves as the bundle id.
            var bundleId = bundleHeader.SubscriptionId;
            var response = await _messageServiceManager.GetThreadsInBundleList(new GetThreadsInBundleArguments(bundleId), ctoken);
            // On cancellation or a missing list nothing is inserted and the presenter is not
            // called.
            if (ctoken.IsCancellationRequested || response?.Data?.Threads == null)
            {
                return;
            }
            // The header's own thread is left out, because the header row already shows it; the
            // rest become middle rows tagged with the bundle id.
            var cells = response.Data.Threads
                .Where(t => t.Id != bundleHeader.ThreadId)
                .Select(t => new MessageOverviewCellData(t, BundledMessageType.MiddleMessage, bundleId))
                .ToList();
            _presenter?.InsertMessagesForBundle(cells);
        }

        public void SetSelectedMessageCell(IEnumerable<MessageOverviewCellData> data, long? threadId)
        {
            // A null thread id clears the focus, and so does an id that is not in the data.
            FocusingCell = threadId.HasValue ? data?.FirstOrDefault(x => x.ThreadId == threadId.Value) : null;
        }

        /// <summary>
        /// A row is shown selected when it is the thread open beside the list: the same thread in
        /// the same bundle.
        /// </summary>
        public bool CheckIfCellSelected(MessageOverviewCellData cellData)
        {
            // Comparing the bundle id as well keeps a thread that appears both on its own and
            // inside a bundle from being highlighted twice.
            return FocusingCell != null && cellData != null
                && cellData.ThreadId == FocusingCell.ThreadId
                && cellData.BundleId == FocusingCell.BundleId;
        }

        /// <summary>
        /// The saved drafts of new threads written from the folder or inbox being viewed.
        /// </summary>
        public List<MessageThreadDraft> GetThreadDrafts()
        {
            // Only drafts whose saved folder equals the folder used for saving drafts here are
            // kept.
            return DbThreadManager.GetNewMessageDrafts()
                .Where(draft => draft.ContentModel?.FolderId == FolderViewModel.FolderIdForSavingDraft)
                .ToList();
        }

        /// <summary>
        /// The rows of bundles that hold a reply draft of the inbox being viewed: each bundle is
        /// read again and its threads with a draft are given back as bundle rows, with their
        /// drafts bound by bindDraftMessages.
        /// </summary>
        public async Task<List<MessageOverviewCellData>> GetBundleHeadersContainingDrafts(
            Action<ISQLiteMessageDraftManager, List<MessageOverviewCellData>> bindDraftMessages)
        {
            // Only reply drafts that belong to a bundle and to the current inbox are considered.
            var drafts = DbMessageManager.GetMessageDrafts()
                .Where(draft => draft.BundleId != null && draft.CommonInboxId == CommonInboxId)
                .ToList();
            var result = new List<MessageOverviewCellData>();
            // Each bundle is requested once, even when it holds several drafts, and bundles are
            // read one after another in the order their first draft appears.
            foreach (var bundleId in drafts.Select(draft => draft.BundleId.Value).Distinct())
            {
                // CancellationToken.None means leaving the screen does not stop these requests.
                var response = await _messageServiceManager.GetThreadsInBundleList(new GetThreadsInBundleArguments(bundleId), CancellationToken.None);
                // Only threads that have a draft in this same bundle are kept, so a thread id
                // drafted under another bundle does not match.
                var cells = (response?.Data?.Threads ?? new List<MessageThreadSubscription>())
                    .Where(thread => drafts.Any(draft => draft.BundleId == bundleId && draft.ThreadId == thread.Id))
                    .Select(thread => new MessageOverviewCellData(thread, BundledMessageType.MiddleMessage, bundleId))
                    .ToList();
                // The callback runs for every bundle, even when the response gave no cells.
                bindDraftMessages?.Invoke(DbMessageManager, cells);
                result.AddRange(cells);
            }

            return result;
        }

        public void BindDraftMessage(MessageOverviewCellData cellData)
        {
            // Rows that are null or whose parent object cannot hold a draft are left as they are.
            if (cellData?.ParentObject is not ISubscriptionContainDraft subscription)
            {
                return;
            }
            // The draft is looked up by the subscription's draft thread id within the current
            // inbox; when none exists the property is set to null, which clears a draft bound
            // earlier.
            subscription.MessageDraft = DbMessageManager.GetMessageDrafts()
                .FirstOrDefault(x => x.ThreadId == subscription.ThreadIdForDraft && x.CommonInboxId == CommonInboxId);
        }

        /// <summary>
        /// The more menu of several chosen rows: the actions that every row allows, without
        /// forwarding, which takes one thread at a time. Mark is labelled from the whole selection,
        /// as the bar's mark button is and as picking it acts.
        /// </summary>
        public List<SimpleDropdownPickerModel<MessageThreadCellMoreMenuActionEnum>> GetLongPressMoreActionModels(List<MessageOverviewCellData> threads)
        {
            // An empty or null selection gives an empty menu instead of failing in Aggregate.
            if (threads == null || threads.Count == 0)
            {
                return new List<SimpleDropdownPickerModel<MessageThreadCellMoreMenuActionEnum>>();
            }

            // Intersect keeps the order of the first row's actions and drops duplicates. For
            // example, if one row allows forward, mute and delete and another allows delete and
            // mute, the menu shows mute then delete. Labels other than mark come from the first
            // row.
            return threads
                .Select(thread => (IEnumerable<MessageThreadCellMoreMenuActionEnum>)thread.GetMoreActionModels())
                .Aggregate((all, next) => all.Intersect(next))
                .Where(action => action != MessageThreadCellMoreMenuActionEnum.Forward)
                .Select(action => new SimpleDropdownPickerModel<MessageThreadCellMoreMenuActionEnum>(action,
                    action != MessageThreadCellMoreMenuActionEnum.MarkAsImportant ? threads[0].GetTextForAction(action)
                    : MessageThreadUtils.ThreadsActionIsUnmark(threads) ? UnMarkBtnText : MarkBtnText))
                .ToList();
        }

        #region Thread actions

        /// <summary>
        /// Marks all when any of them is unmarked, else unmarks all.
        /// </summary>
        public async Task MarkThreads(IList<MessageOverviewCellData> threads)
        {
            // For example, one marked row and one unmarked row give mark for both; two marked rows
            // give unmark.
            var mark = threads.Any(t => !t.Marked);
            // The request carries thread ids, subscription ids and the inbox.
            var ok = await _messageServiceManager.SetThreadMarked(new MarkThreadsRequest(mark, threads.Select(t => t.ThreadId).ToArray())
            {
                SubscriptionIds = threads.Select(t => t.SubscriptionId).ToArray(),
                CommonInboxId = CommonInboxId
            });
            // The cells change only when the service reports success, so the list never shows a
            // state the server refused.
            if (ok)
            {
                foreach (var t in threads) t.Marked = mark;
            }
        }

        /// <summary>
        /// Always unmarks, whatever the rows' current state.
        /// </summary>
        public Task UnmarkThreads(IList<MessageOverviewCellData> threads) => SetMarked(threads, false);

        private async Task SetMarked(IList<MessageOverviewCellData> threads, bool mark)
        {
            // This request sends the thread ids and the inbox only.
            if (await _messageServiceManager.SetThreadMarked(new MarkThreadsRequest(mark, threads.Select(t => t.ThreadId).ToArray()) { CommonInboxId = CommonInboxId }))
            {
                foreach (var t in threads) t.Marked = mark;
            }
        }

        /// <summary>
        /// Mutes all when any of them is not muted, else unmutes all.
        /// </summary>
        public Task MuteThreads(IList<MessageOverviewCellData> threads) => SetMuted(threads, threads.Any(t => !t.IsMuted));

        /// <summary>
        /// Always unmutes, whatever the rows' current state.
        /// </summary>
        public Task UnmuteThreads(IList<MessageOverviewCellData> threads) => SetMuted(threads, false);

        private async Task SetMuted(IList<MessageOverviewCellData> threads, bool mute)
        {
            // Thread ids and subscription ids are sent in the order of the selection.
            var arguments = new MuteThreadRequestArguments(mute, threads.Select(t => t.ThreadId).ToArray())
            {
                SubscriptionIds = threads.Select(t => t.SubscriptionId).ToArray(),
                CommonInboxId = CommonInboxId
            };
            if (await _messageServiceManager.SetThreadMuted(arguments))
            {
                foreach (var t in threads) t.IsMuted = mute;
            }
        }

        public async Task SetMessageThreadsReadStatus(IList<MessageOverviewCellData> threads, bool isRead)
        {
            // The status is set by subscription id; the cells themselves are not changed here.
            await _messageServiceManager.SetMessageThreadsSubscriptionStatus(
                new UpdateMessageThreadsSubscriptionStatusRequest(threads.Select(t => t.SubscriptionId).ToList(), isRead));
        }

        /// <summary>
        /// In the deleted-threads folder the threads go for good, elsewhere they move there; the
        /// user is warned accordingly.
        /// </summary>
        public async Task<bool> ShouldContinueDeleteThreads(List<MessageOverviewCellData> threads)
        {
            // Drafts are not counted. For example, two threads and one draft choose the plural
            // warning, while one thread with one draft chooses the singular.
            var multiple = threads.Count(t => !t.IsDraft) > 1;
            return FolderViewModel.IsInDeletedThreadsFolder
                ? await ThreadSubscriptionInfoViewModel.ShowHardDeleteThreadsWarning(FolderViewModel.IsInCommonInBox, multiple)
                : await ThreadSubscriptionInfoViewModel.ShowSoftDeleteThreadsWarning(FolderViewModel.IsInCommonInBox, multiple);
        }

        public async Task<bool> DeleteThreads(List<MessageOverviewCellData> threads)
        {
            // Draft rows are skipped; unsent drafts are removed separately through
            // DeleteNewMessageDraft.
            var threadIds = threads.Where(t => !t.IsDraft).Select(t => t.ThreadId).ToArray();
            // A selection of drafts only counts as done without any request.
            if (!threadIds.Any())
            {
                return true;
            }
            // In the deleted-threads folder the threads are removed by thread id and the call's
            // result is returned.
            if (FolderViewModel.IsInDeletedThreadsFolder)
            {
                return await _messageServiceManager.DeleteThreads(new DeleteThreadArguments(threadIds) { CommonInboxId = CommonInboxId });
            }

            // Elsewhere the deleted-threads folder of the current context is looked up first,
            // because the move needs its id.
            var deletedFolder = await FolderViewModel.GetCurrentDeletedThreadsFolder();
            // The subscriptions of the non-draft rows are left, and the same threads are moved to
            // the deleted folder in one call.
            var leave = new LeaveThreadsRequest { SubscriptionIds = threads.Where(t => !t.IsDraft).Select(t => t.SubscriptionId).ToArray() };
            return await _messageServiceManager.SoftDeleteThreads(leave, new MoveThreadsToFolderRequestArguments(threadIds, deletedFolder?.Id, CommonInboxId));
        }

        public void DeleteNewMessageDraft(MessageThreadDraft draft)
        {
            // Removes the new-thread draft from the local store only.
            DbThreadManager.DeleteNewMessageDraft(draft);
        }

        #endregion

        #region Notifications

        public async Task DeleteNotification(long threadId)
        {
            // The message notifications view model is fetched first, and the thread's notification
            // is deleted through it.
            var notifications = await NotificationDataManager.Instance.GetMessageViewModel();
            await notifications.DeleteNotification(threadId);
        }

        public async Task LoadNotification()
        {
            // Refreshes the folder badges, which BadgeNumberOfCurrentFolder reads.
            await FolderViewModel.UpdateFolderBadgeNotification();
        }

        #endregion
    }
}
