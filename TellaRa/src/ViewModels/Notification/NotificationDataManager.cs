/*
 * Serves notification lists to per-area view models, backed by one cache per filter that refetches
 * from the server once its lifetime has passed. Each getter asks NotificationCacheManager for the
 * cache whose filter equals its own, creating one if none matches. That cache returns its stored
 * list or fetches a new one through NotificationServiceManager, dropping common-file scan
 * failures. The getter then selects its NotificationArea entries, wraps them in area view models
 * and writes them into one long-lived list view model under that area's static semaphore,
 * returning the same instance on every call. A timer clears expired caches, messaging-center
 * changes remove deleted ids, and badge totals go to the home screen badge.
 */
using TellaRa;
using TellaRa.Enums;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.Notification.Api;
using TellaRa.OAuth;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using CommonServiceLocator;
using TellaRa.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;

namespace TellaRa.ViewModels.Notification
{
    public class NotificationDataManager : INotificationDataManager
    {
        /// <summary>
        /// Backing field for Instance; it is created on first read, and both the setter and
        /// MakeNewInstance overwrite it.
        /// </summary>
        private static INotificationDataManager? _instance;
        /// <summary>
        /// Holds one NotificationCache per distinct filter. Every getter below reads through it, so
        /// equal filters share fetched data.
        /// </summary>
        private readonly NotificationCacheManager _notificationCacheManager;
        /// <summary>
        /// Each list view model is created once and then changed in place on every request, so a
        /// caller holding a returned instance sees later updates.
        /// </summary>
        private readonly NotificationCalendarListViewModel _notificationCalendarView;
        private readonly NotificationBadgeListViewModel _notificationOverview;
        private readonly NotificationPostListViewModel _notificationPostListView;
        private readonly NotificationMessageListViewModel _notificationMessageView;
        private readonly NotificationGalleryListViewModel _notificationGalleryView;
        private readonly NotificationDocumentListViewModel _notificationDocumentListViewModel;
        private readonly NotificationComeGoListViewModel _notificationComeGoListViewModel;

        /// <summary>
        /// One semaphore per area, each with a count of one, so only one refresh at a time writes
        /// that area's view model. They are static, so they are shared by every instance, including
        /// one created by MakeNewInstance.
        /// </summary>
        private static SemaphoreSlim _documentNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _calendarNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _comeGoNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _overviewNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _postNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _messagesNotificationSemaphoreSlim = new SemaphoreSlim(1,1);
        private static SemaphoreSlim _galleryNotificationSemaphoreSlim = new SemaphoreSlim(1,1);

        [Obsolete("Please get object through usage of ServiceLocator for now")]
        public static INotificationDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    MakeNewInstance();
                }
                return _instance!;
            }
            set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Replaces the shared instance with a new one that has its own cache manager and empty
        /// caches. Data cached by the previous instance is no longer reached through Instance.
        /// </summary>
        public static void MakeNewInstance()
        {
            _instance = new NotificationDataManager();
        }

        [Obsolete("Please get object through usage of ServiceLocator for now")]
        public NotificationDataManager()
        {
            _notificationCacheManager = new NotificationCacheManager();
            _notificationCalendarView = new NotificationCalendarListViewModel();
            _notificationPostListView = new NotificationPostListViewModel();
            _notificationOverview = new NotificationBadgeListViewModel();
            _notificationMessageView = new NotificationMessageListViewModel();
            _notificationGalleryView = new NotificationGalleryListViewModel();
            _notificationDocumentListViewModel = new NotificationDocumentListViewModel();
            _notificationComeGoListViewModel = new NotificationComeGoListViewModel();
        }

        /// <summary>
        /// Updates the badge counts when the app is started from a terminated state.
        /// Loads the profile temporarily if none is loaded.
        /// </summary>
        public async Task UpdateBadgeNotificationWhenAppIsLaunchedFromTermination()
        {
            // Captured before any work so that the finally block resets the profile only if this
            // method loaded it. A profile that was already loaded is left in place.
            var shouldFetchNewProfile = ProfileManager.Instance.Profile == null;
            try
            {
                // The 30-second token is passed only to GetValidAccount. The later steps are not
                // interrupted; a timeout shows up at the next ThrowIfCancellationRequested check.
                using (var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                {
                    var token = tokenSource.Token;
                    var account = await HttpClientManager.Instance.AuthenticationManager.GetValidAccount(token);
                    token.ThrowIfCancellationRequested();
                    if (account == null)
                    {
                        // With no valid account there is nothing to count. The finally block still
                        // runs.
                        return;
                    }
                    if (shouldFetchNewProfile)
                    {
                        await ProfileServiceManager.Instance.UpdateAllProfileInformation(account, false);
                        token.ThrowIfCancellationRequested();
                    }
                    // Recomputes all badge counts and pushes the total to the home screen badge.
                    await GetBadgeViewModelFromAllModules();
                    token.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged and rethrown so the caller sees the timeout, while any
                // other exception is logged and swallowed.
                LogUtils.LogMessageForReport(
                    "In UpdateBadgeNotificationWhenAppIsLaunchedFromTermination: Update badge count task is cancelled",
                    LogLevel.Warning);
                throw;
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e,
                    "In UpdateBadgeNotificationWhenAppIsLaunchedFromTermination: Error when updating badge count",
                    LogLevel.Error);
            }
            finally
            {
                if (shouldFetchNewProfile)
                {
                    // Drops the profile that was loaded only for this badge update, so the app
                    // goes back to having no loaded profile.
                    ProfileManager.Instance.ResetProfileSingleton();
                }
            }
        }

        public async Task<List<NotificationContainerViewModel>> GetNotifications(NotificationTableViewFilter filter)
        {
            // The filter picks a cache by Equals, or adds a new one. The returned list is the
            // cache's own list, so callers only read it through LINQ and never change it.
            return await _notificationCacheManager.GetNotificationCache(filter).GetNotifications();
        }

        public async Task<NotificationDocumentListViewModel> GetDocumentNotificationListViewModel(NotificationTableViewFilter? notificationTableViewFilter = null)
        {
            // The fetch happens before the area semaphore is taken. Concurrent callers are
            // serialized by the cache itself, and only the view-model update is serialized here.
            var response = await GetNotifications(notificationTableViewFilter ?? new NotificationTableViewFilter());
            try
            {
                // The wait sits inside the try, so the finally block releases it on every path out
                // of the block.
                await _documentNotificationSemaphoreSlim.WaitAsync();
                if (response != null)
                {
                    var documentNotifications = response
                        .Where(x => x.NotificationArea == NotificationArea.Documents)
                        .Select(arg => new NotificationDocumentViewModel(arg))
                        .ToList();
                    if (documentNotifications != null)
                    {
                        // The whole list is replaced rather than merged, so items absent from the
                        // latest fetch disappear.
                        _notificationDocumentListViewModel.DocumentNotifications = documentNotifications;
                        return _notificationDocumentListViewModel;
                    }
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of document notifications", LogLevel.Error);
            }
            finally
            {
                _documentNotificationSemaphoreSlim.Release();
            }
            // When the update throws, the view model is returned with whatever contents it had
            // before.
            return _notificationDocumentListViewModel;
        }

        public async Task<NotificationCalendarListViewModel> GetCalendarViewModel(NotificationTableViewFilter? notificationTableViewFilter = null)
        {
            var response = await GetNotifications(notificationTableViewFilter ?? new NotificationTableViewFilter());
            try
            {
                await _calendarNotificationSemaphoreSlim.WaitAsync();
                if (response != null)
                {
                    var calendarNotifications = response
                        .Where(x => x.NotificationArea == NotificationArea.Calendar)
                        .Select(arg => new NotificationCalendarViewModel(arg))
                        .ToList();
                    // Ordering and grouping are left to the calendar view model, which receives
                    // only Calendar-area items.
                    _notificationCalendarView.SortCalendarNotifications(calendarNotifications);
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of calendar notifications", LogLevel.Error);
            }
            finally
            {
                _calendarNotificationSemaphoreSlim.Release();
            }
            return _notificationCalendarView;
        }

        public async Task<NotificationComeGoListViewModel> GetNotificationComeGoListViewModel(NotificationTableViewFilter? notificationTableViewFilter = null)
        {
            var response = await GetNotifications(notificationTableViewFilter ?? new NotificationTableViewFilter());
            try
            {
                await _comeGoNotificationSemaphoreSlim.WaitAsync();
                if (response != null)
                {
                    // Presence-area notifications feed the come-and-go list, replacing its
                    // previous contents wholesale.
                    var comeGoNotifications = response
                        .Where(x => x.NotificationArea == NotificationArea.Presence)
                        .Select(arg => new NotificationComeGoViewModel(arg))
                        .ToList();
                    _notificationComeGoListViewModel.NotificationComeGoViewModels = comeGoNotifications;
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of come go notifications", LogLevel.Error);
            }
            finally
            {
                _comeGoNotificationSemaphoreSlim.Release();
            }
            return _notificationComeGoListViewModel;
        }

        /// <summary>
        /// Recalculates the badge counts of all modules and updates the home screen badge.
        /// </summary>
        public async Task<NotificationBadgeListViewModel> GetBadgeViewModelFromAllModules()
        {
            // Always uses the default filter, so badge totals come from the shared default cache
            // whatever filter other screens use.
            var notifications = await GetNotifications(new NotificationTableViewFilter());
            try
            {
                await _overviewNotificationSemaphoreSlim.WaitAsync();
                if (notifications != null)
                {
                    // Cleared first so that an empty fetch gives zero counts instead of leaving
                    // the previous counts in place.
                    _notificationOverview.ClearViewModel();
                    if (notifications.Any())
                    {
                        _notificationOverview.ProcessNotificationsAndUpdateBadgesCounts(notifications);
                    }
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of overview notifications", LogLevel.Error);
            }
            finally
            {
                _overviewNotificationSemaphoreSlim.Release();
            }
            // Runs after the semaphore is released and reads the sum just computed. The
            // null-conditional call skips the update when the locator returns null.
            ServiceLocator.Current.GetInstance<IBadgeUpdate>()?.UpdateBadgeCountOnHomeScreen(_notificationOverview.NotificationBadgesSum);
            return _notificationOverview;
        }

        public async Task<List<NotificationContainerViewModel>> GetBadgeNotificationViewModels(NotificationArea area)
        {
            // Every call triggers a full badge recompute before the requested area is picked. For
            // example, Posts returns PostsBadgeModels, while an area not listed here, such as
            // Calendar, returns a new empty list.
            var badgeViewModel = await GetBadgeViewModelFromAllModules();
            return area switch
            {
                NotificationArea.Posts => badgeViewModel.PostsBadgeModels,
                NotificationArea.Messages => badgeViewModel.NotificationMessages,
                NotificationArea.Gallery => badgeViewModel.NotificationGallery,
                NotificationArea.Album => badgeViewModel.NotificationAlbum,
                _ => new List<NotificationContainerViewModel>()
            };
        }

        public async Task<NotificationPostListViewModel> GetPostListViewModel()
        {
            var response = await GetNotifications(new NotificationTableViewFilter());
            try
            {
                await _postNotificationSemaphoreSlim.WaitAsync();
                if (response != null)
                {
                    // Every area except FileScanning becomes a post notification, not only the
                    // Posts area.
                    var postNotifications = response
                        .Where(arg => arg.NotificationArea != NotificationArea.FileScanning)
                        .Select(arg => new NotificationPostViewModel(arg))
                        .ToList();
                    // File-scan failures get their own view model type. Common-file scan failures
                    // were already removed by the cache.
                    var fileScanFailedNotifications = response
                        .Where(arg => arg.NotificationArea == NotificationArea.FileScanning)
                        .Select(arg => new NotificationFileScanFailedViewModel(arg))
                        .ToList();
                    // The existing list is emptied before the new items are filtered into it.
                    _notificationPostListView.PostNotificationList.Clear();
                    // Cast works only because NotificationFileScanFailedViewModel is a
                    // NotificationPostViewModel. File-scan failures come first in the combined
                    // list, followed by the other notifications.
                    var allNotifications = fileScanFailedNotifications
                        .Cast<NotificationPostViewModel>()
                        .Concat(postNotifications)
                        .ToList();
                    _notificationPostListView.FilterPostAlertNotifications(allNotifications);
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of posts notifications", LogLevel.Error);
            }
            finally
            {
                _postNotificationSemaphoreSlim.Release();
            }
            return _notificationPostListView;
        }

        public async Task<NotificationMessageListViewModel> GetMessageViewModel()
        {
            var response = await GetNotifications(new NotificationTableViewFilter());
            try
            {
                if (response != null)
                {
                    // Serializes the clear-then-sort sequence, so two refreshes cannot interleave
                    // their writes to the message view model.
                    await _messagesNotificationSemaphoreSlim.WaitAsync();
                    var notifications = response
                        .Where(x => x.NotificationArea == NotificationArea.Messages)
                        .Select(arg => new NotificationMessageViewModel(arg))
                        .ToList();
                    // The clear is awaited before sorting. When no message notifications are
                    // present, the view model is left empty.
                    await _notificationMessageView.ClearViewModel();
                    if (notifications.Any())
                    {
                        await _notificationMessageView.SortMessageNotifications(notifications);
                    }
                    return _notificationMessageView;
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of messages notifications", LogLevel.Error);
            }
            finally
            {
                _messagesNotificationSemaphoreSlim.Release();
            }
            return _notificationMessageView;
        }

        public async Task<NotificationGalleryListViewModel> GetGalleryViewModel()
        {
            var response = await GetNotifications(new NotificationTableViewFilter());
            try
            {
                await _galleryNotificationSemaphoreSlim.WaitAsync();
                if (response != null)
                {
                    // Album and Gallery notifications are merged into the single gallery view
                    // model.
                    var galleryNotifications = response
                        .Where(x => x.NotificationArea == NotificationArea.Album || x.NotificationArea == NotificationArea.Gallery)
                        .Select(arg => new NotificationGalleryViewModel(arg))
                        .ToList();
                    if (galleryNotifications != null)
                    {
                        // Cleared before sorting, so an empty result leaves the gallery view model
                        // empty instead of stale.
                        _notificationGalleryView.ClearViewModel();
                        if (galleryNotifications.Any())
                        {
                            _notificationGalleryView.SortGalleryNotifications(galleryNotifications);
                        }
                        return _notificationGalleryView;
                    }
                }
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Crashed during sorting of gallery notifications", LogLevel.Error);
            }
            finally
            {
                _galleryNotificationSemaphoreSlim.Release();
            }
            return _notificationGalleryView;
        }

        /// <summary>
        /// A list with one NotificationCache per distinct filter. Entries stay in the list; expiry
        /// and the timer only drop their data.
        /// </summary>
        private class NotificationCacheManager : List<NotificationCache>
        {
            /// <summary>
            /// Kept in a field so the timer stays referenced. It first fires after one cache
            /// lifetime and then repeats with that same period.
            /// </summary>
            private Timer? _timer;
            private readonly object _lock = new();

            public NotificationCacheManager()
            {
                // The callback runs on a thread-pool thread and clears each cache whose data has
                // outlived its lifetime.
                _timer = new Timer(async state =>
                    {
                        await DeleteCaches();
                    }, null,
                    Conf.NotificationCacheLifetime, Conf.NotificationCacheLifetime);

                // Notification change messages are routed to DeleteNotification for the lifetime
                // of this manager.
                NotificationMessagingCenter.SubscribeNotificationChange(
                    this, DeleteNotification);
            }

            /// <summary>
            /// Clears expired data from all cache items.
            /// </summary>
            private async Task DeleteCaches()
            {
                // Snapshotting with ToList lets GetNotificationCache add caches while this loop
                // awaits, without breaking the enumeration.
                foreach (var cache in this.Where(x => x != null).ToList())
                {
                    await cache.ClearCacheIfPossible();
                }
            }

            /// <summary>
            /// Deletes notification from all listed cache items.
            /// </summary>
            private void DeleteNotification(object arg1, NotificationMessagingCenter.NotificationChangeArguments arg2)
            {
                // An Update message only clears caches that have already expired. The call is not
                // awaited, so the handler returns before clearing finishes.
                if (arg2.Type == NotificationMessagingCenter.NotificationChangeType.Update)
                {
                    DeleteCaches();
                }
                else
                {
                    // Other change types are passed to each cache, which acts only on Delete
                    // messages that carry ids.
                    foreach (var cacheItem in this)
                    {
                        cacheItem.DeleteNotification(arg1, arg2);
                    }
                }
            }

            /// <summary>
            /// Garbage collection and dispose of cache manager with timer.
            /// </summary>
            ~NotificationCacheManager()
            {
                // The finalizer stops the timer so its callback no longer fires for this manager.
                _timer?.Dispose();
                _timer = null;
            }
            
            /// <summary>
            /// Either returns or adds new notification cache item.
            /// </summary>
            /// <param name="filter"></param>
            public NotificationCache GetNotificationCache(NotificationTableViewFilter filter)
            {
                // Caches are matched by the filter's Equals. Only the creation and add step runs
                // inside the lock.
                var item = this.FirstOrDefault(x => x.CurrentFilter.Equals(filter));
                lock (_lock)
                {
                    if (item == null)
                    {
                        item = new NotificationCache(filter);
                        Add(item);
                    }
                }
                return item;
            }
        }


        /// <summary>
        /// Holds one filter's notification list and the time it was fetched, and decides when that
        /// list is stale.
        /// </summary>
        private class NotificationCache : IDisposable
        {
            private bool _disposed = false;

            /// <summary>
            /// Serializes fetching and clearing. Concurrent callers wait here, and after the first
            /// fetch the later ones reuse its result instead of refetching.
            /// </summary>
            private SemaphoreSlim _getDataSemaphore = new(1);
            private NotificationServiceManager _notificationServiceManager;

            /// <summary>
            /// Null means not yet fetched or cleared after expiry, and ShouldFetchNew treats either
            /// case as a reason to fetch.
            /// </summary>
            private List<NotificationContainerViewModel>? _notifications = null;
            public readonly NotificationTableViewFilter CurrentFilter;

            /// <summary>
            /// MinValue makes the lifetime check count as expired until the first successful fetch
            /// sets a real time.
            /// </summary>
            private DateTime _lastReceived = DateTime.MinValue;
            /// <summary>
            /// Uses the same lifetime as the manager's timer period, so a timer pass finds data
            /// older than one lifetime.
            /// </summary>
            private TimeSpan _cachingTime = Conf.NotificationCacheLifetime;

            public NotificationCache(NotificationTableViewFilter filter)
            {
                CurrentFilter = filter;
                _notificationServiceManager = new NotificationServiceManager();
            }

            /// <summary>
            /// Deletes notification with selected id.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="arg"></param>
            public void DeleteNotification(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
            {
                // Acts only on a Delete message that carries ids while cached data exists. Every
                // cached item whose NotificationId matches one of the given ids is removed from
                // the shared list in place.
                if (arg is not null)
                {
                    if (arg.Type == NotificationMessagingCenter.NotificationChangeType.Delete && 
                        arg.NotificationIds != null &&
                        arg.NotificationIds.Any() &&
                        _notifications != null &&
                        _notifications.Any())
                    {
                        foreach (var item in arg.NotificationIds)
                        {
                            _notifications.RemoveAll(x => x.NotificationId == item.NotificationId);
                        }
                    }
                }
            }

            /// <summary>
            /// The finalizer passes false, so it only marks the object disposed and leaves the
            /// managed members alone.
            /// </summary>
            ~NotificationCache()
            {
                Dispose(false);
            }

            /// <summary>
            /// Filters out all file scan failed notifications that are not well known
            /// </summary>
            /// <param name="n"></param>
            /// <returns></returns>
            static bool IsSupportedFileScanFailedNotification(NotificationContainerViewModel n)
            {
                // Assume, that FileScanFailedCommonFile should not be displayed, since it is for CommonFiles, which we do not link to from Notifications.
                return n.NotificationEventType != NotificationEventType.FileScanFailedCommonFile;
            }

            /// <summary>
            /// Returns notification list either from cache, or from server (if cache has expired).
            /// </summary>
            /// <returns></returns>
            public async Task<List<NotificationContainerViewModel>> GetNotifications()
            {
                // Acquire exclusive access for getting data
                await _getDataSemaphore.WaitAsync();
                try
                {
                    // Suppose the lifetime were five minutes. Data fetched at 10:00 is returned
                    // as-is at 10:03, but a call at 10:06 triggers a new server fetch.
                    if (ShouldFetchNew)
                    {
                        _notifications = await _notificationServiceManager.GetNotificationsForActiveProfile(CurrentFilter);
                        // If the service returns null, _lastReceived stays unchanged and
                        // _notifications stays null, so the next call fetches again and this call
                        // returns an empty list.
                        if (_notifications is not null)
                        {
                            _notifications = _notifications
                                .Where(IsSupportedFileScanFailedNotification).ToList();
                            // The timestamp is set only after a non-null result has been filtered,
                            // so the lifetime counts from the last usable fetch.
                            _lastReceived = DateTime.Now;
                        }
                    }
                    // Returns the cached list object itself, which is the same list that
                    // DeleteNotification edits.
                    return _notifications ?? new();
                }
                catch (Exception e)
                {
                    // A failed fetch is logged as a warning, and the value _notifications held
                    // before the call is kept.
                    LogUtils.LogExceptionForReport(e,
                        "NotificationDataManager.GetNotifications: Exception when fetching notifications.",
                        LogLevel.Warning);
                }
                finally
                {
                    _getDataSemaphore.Release();
                }

                // Reached only after an exception, giving callers an empty list instead of an
                // error.
                return new List<NotificationContainerViewModel>();
            }

            /// <summary>
            /// Returns true, if new notifications should be fetched (i.e. if lifetime is expired)
            /// </summary>
            bool ShouldFetchNew => _notifications is null || DateTime.Now - _lastReceived > _cachingTime;

            public async Task ClearCacheIfPossible()
            {
                // Taking the semaphore keeps clearing from racing a fetch that is still in
                // progress.
                await _getDataSemaphore.WaitAsync();
                if (ShouldFetchNew)
                {
                    // Data that has not expired is kept. For example, a list fetched just before a
                    // timer tick survives that tick.
                    _notifications = null; // Data over expiry age, so GC pass can clean it.
                }
                _getDataSemaphore.Release();
            }

            /// <summary>
            /// The standard dispose pattern: managed members are released only when called from
            /// Dispose, and _disposed makes repeat calls do nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        _notifications?.Clear();
                        _notifications = null;
                        _getDataSemaphore.Dispose();
                    }
                    _disposed = true;
                }
            }

            public void Dispose()
            {
                // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
                Dispose(disposing: true);
                // The finalizer has nothing further to do once Dispose has run, so it is
                // suppressed.
                GC.SuppressFinalize(this);
            }
        }
    }
}
