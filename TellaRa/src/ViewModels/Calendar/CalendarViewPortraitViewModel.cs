/*
 * Builds the portrait calendar's list of date sections, each holding one day's events and
 * birthdays, and pages it forward one window at a time. LoadData runs loads one after another
 * through SingleThreadQueue. LoadDataWithoutThreadQueue fetches a window starting at
 * CurrentLoadingDate, flags events from notification data, groups the results per day with
 * CalculatePortraitModelFromEvents, and then replaces or extends the shared section list. Every
 * read and write of that list passes through InteractWithEventsData's one-slot semaphore, and
 * readers get a copy. Setup has to run before loading, because the filter it stores is used both
 * for fetching and for grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.Calendar.CalendarOverview;
using TellaRa.ViewModels.Calendar.Lesson;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.common;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarViewPortraitViewModel
    {
        public const int PRE_LOAD_PAGE_AT_CELL_NUM = 10;

        /// <summary>
        /// The getter is private, so outside code reads the list only through
        /// GetEventViewDateSectionPortraitData, which copies it under the semaphore.
        /// </summary>
        public List<EventViewDateSectionPortraitViewModel> EventViewDateSectionPortraitViewModels { private get; set; } = new ();

        /// <summary>
        /// Raised on every assignment to IsLoading, even when the value does not change.
        /// </summary>
        public Action<bool> OnLoadingStateChanged;

        private CalendarFilterViewModel _calendarFilterViewModel;
        private bool _isLoading;

        public SingleThreadWaitQueueLock SingleThreadQueue = new ();

        /// <summary>
        /// One permit, so only one action touches the section list at a time, whether it is a load,
        /// a clear or a read.
        /// </summary>
        private readonly SemaphoreSlim _getEventViewDateSectionPortraitDataSemaphore = new (1);


        public readonly string CalendarMenuBtnText = "CALENDAR_FILTER_TITLE".Translate();
        public readonly string CalendarTodayBtnText = "CALENDAR_OVERVIEW_TODAY_BTN_TEXT".Translate();
        private readonly string _delegatedAccessStart = "CALENDAR_ACTIVE_DELEGATED_ACCESS_START".Translate();
        private readonly string _delegatedAccessEnd = "CALENDAR_ACTIVE_DELEGATED_ACCESS_END".Translate();

        public bool ShouldLoadMore => !IsLoading;

        /// <summary>
        /// Runs the action synchronously while holding the semaphore. Exceptions from the action
        /// are logged and swallowed, so callers cannot tell that it failed.
        /// </summary>
        private async Task InteractWithEventsData(Action action)
        {
            try
            {
                await _getEventViewDateSectionPortraitDataSemaphore.WaitAsync();

                action?.Invoke();
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "Something wrong when interacting data in InteractWithEventsData");
            }
            finally
            {
                _getEventViewDateSectionPortraitDataSemaphore.Release();
            }
        }

        /// <summary>
        /// Rewinds the paging cursor to the selected date and empties the list. It does not trigger
        /// a reload.
        /// </summary>
        public async Task Reset()
        {
            CurrentLoadingDate = _selectedDate;
            await ClearData();
        }

        public async Task ClearData()
        {
            await InteractWithEventsData(() =>
            {
                EventViewDateSectionPortraitViewModels.Clear();
            });
        }

        /// <summary>
        /// Start of the next fetch window. LoadDataWithoutThreadQueue moves it past each loaded
        /// window, so repeated load-more calls walk forward through time.
        /// </summary>
        protected DateTime CurrentLoadingDate { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                _isLoading = value;
                OnLoadingStateChanged?.Invoke(value);
            }
        }

        public bool IsShowingDelegatedResource => DelegateAccessManager.Instance.CurrentDelegate != null;

        public string DelegatedInfoString =>
            DelegateAccessManager.Instance.CurrentDelegate != null
                ? _delegatedAccessStart + " " + DelegateAccessManager.Instance.CurrentDelegate.FullName + " " + _delegatedAccessEnd
                : "";

        /// <summary>
        /// Returns a snapshot, so callers can iterate it while a load changes the live list. If the
        /// copy throws, the empty list is returned.
        /// </summary>
        public async Task<List<EventViewDateSectionPortraitViewModel>> GetEventViewDateSectionPortraitData()
        {
            var data = new List<EventViewDateSectionPortraitViewModel>();
            await InteractWithEventsData(() =>
            {
                data = EventViewDateSectionPortraitViewModels.ToList();
            });
            return data;
        }

        DateTime _selectedDate { get; set; }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                // Changing the selection also moves the paging cursor back to that date.
                CurrentLoadingDate = value;
            }
        }

        public void Setup(CalendarFilterViewModel calendarFilterViewModel, DateTime selectedDate)
        {
            SelectedDate = selectedDate;
            _calendarFilterViewModel = calendarFilterViewModel;
        }

        public async Task LoadData(CancellationToken ctoken = default(CancellationToken), bool isLoadingMore = false)
        {
            // If the queue says not to continue, this call returns without loading anything.
            if (!await SingleThreadQueue.CanContinueAndAwaitLock()) return;

            try
            {
                await LoadDataWithoutThreadQueue(ctoken, isLoadingMore);
                await CalendarMainViewModel.InitCalendarPopUpMenu();
            }
            finally
            {
                SingleThreadQueue.Release();
            }
        }

        private async Task LoadDataWithoutThreadQueue(CancellationToken ctoken = default(CancellationToken), bool isLoadingMore = false)
        {
            if (ctoken.IsCancellationRequested)
                return;
            // A fresh load restarts from SelectedDate. A load-more continues from where the
            // previous window ended.
            if (!isLoadingMore)
                CurrentLoadingDate = SelectedDate;
            IsLoading = true;

            // Window end is the end of the day seven days after the cursor. With the cursor on the
            // 1st, the fetch covers the start of the 1st through the end of the 8th.
            var endTime = DateUtils.GetEndOfDate(CurrentLoadingDate.AddDays(7));
        
            // fetch data
            var json = await CalendarMainViewModel.FetchData(_calendarFilterViewModel, DateUtils.GetStartOfDate(CurrentLoadingDate), endTime, ctoken: ctoken);
            if (ctoken.IsCancellationRequested)
                return;

            List<EventViewDateSectionPortraitViewModel> dateSectionsPortraitViewModels;

            // Events listed in the exclamation-mark notifications get the badge flag. A null
            // EventId is compared as its default value. The flag is only ever set here, never
            // cleared.
            var notificationResult = await NotificationDataManager.Instance.GetCalendarViewModel();
            if (notificationResult != null &&
                notificationResult.NotificationsWithExclamationMark.Any())
            {
                var eventIdList = notificationResult.NotificationsWithExclamationMark
                    .Select(item => item.EventId ?? default).ToList();
                foreach (var item in json.Events.OfType<EventViewModel>().Where(item => eventIdList.Any(arg => arg == item.EventId)))
                {
                    item.ShowFirstTimeBadgeNoAlert = true;
                }
            }

            // Unlike the badge above, every lesson's red dot is set to true or false. That only
            // happens when the list is non-empty, so an empty list leaves earlier dots as they
            // were.
            if (notificationResult != null && notificationResult.SubstituteAddedOrLessonNoteChangedList.Any())
            {
                var lessonIdList = notificationResult.SubstituteAddedOrLessonNoteChangedList
                    .Select(item => item.EventId ?? default).ToList();
                foreach (var lesson in json.Events.OfType<LessonOverviewViewModel>())
                {
                    lesson.ShowRedDotIcon = lessonIdList.Any(id => id == lesson.EventId);
                }
            }

            // On a fresh load the first day is kept even without entries, so the selected date
            // always has a section.
            dateSectionsPortraitViewModels = CalculatePortraitModelFromEvents(
                    eventViewModels: json.Events.ToList(), birthdayViewModels: json.Birthdays.ToList(),
                    startTime: CurrentLoadingDate, endTime: endTime,
                    calendarFilterViewModel: _calendarFilterViewModel,
                    includeStartTimeWithoutEvents: !isLoadingMore);
            var numOfNewEventsInPortrait = dateSectionsPortraitViewModels.Sum(x => x.EventPortraitViewModels.Count);
            if (ctoken.IsCancellationRequested)
                return;

            // Clearing and adding happen under one lock, so a reader never sees the list half
            // replaced. A load-more only appends.
            await InteractWithEventsData(() =>
            {
                if (!isLoadingMore)
                    EventViewDateSectionPortraitViewModels.Clear();
                EventViewDateSectionPortraitViewModels.AddRange(dateSectionsPortraitViewModels);
            });

            // The cursor moves to the start of the day after the window. With the window ending on
            // the 8th, the next load starts on the 9th.
            CurrentLoadingDate = DateUtils.GetStartOfDate(endTime.AddDays(1));
            IsLoading = false;
        }

        /// <summary>
        /// Steps one day at a time from startTime while it is before endTime, and builds a section
        /// per day. Days with no events and no birthdays are dropped, except possibly the first
        /// day.
        /// </summary>
        public static List<EventViewDateSectionPortraitViewModel> CalculatePortraitModelFromEvents(
            List<BaseEventViewModel> eventViewModels, List<BirthdayViewModel> birthdayViewModels,
            DateTime startTime, DateTime endTime, CalendarFilterViewModel calendarFilterViewModel,
            bool includeStartTimeWithoutEvents = true)
        {
            var initStartTime = startTime;
            var result = new List<EventViewDateSectionPortraitViewModel>();
            var landscapeEntities = calendarFilterViewModel.GetDisplayEntities().ToArray();
            // startTime keeps its time of day, so a start at 10:00 with an end at 23:59 of the 8th
            // still yields eight steps.
            while (endTime > startTime)
            {
                EventViewDateSectionPortraitViewModel dateSection = new EventViewDateSectionPortraitViewModel(startTime.Date);
                var dateViewModels = new List<EventPortraitViewModel>();

                var eventForTheDay = eventViewModels.Where(x => x.WillAppearInDate(startTime, landscapeEntities)).ToList();
                if (eventForTheDay.Any())
                {
                    // An event can produce several rows on one day, one per timeslot returned for
                    // that date.
                    dateViewModels.AddRange(eventForTheDay.SelectMany(ev => ev.GetTimeslotsInDate(startTime, calendarFilterViewModel, landscapeEntities)
                        .Select(ts => new EventPortraitViewModel(ev, startTime, ts, calendarFilterViewModel))
                        .ToList()));
                }

                // Birthdays match by calendar date only, using this year's occurrence.
                var bdaysInDay = birthdayViewModels
                    .Where(x => DateUtils.CompareOnlyDates(x.BirthdayOfThisYear, startTime) == 0).ToList();
                if (bdaysInDay.Any())
                {
                    dateViewModels.AddRange(bdaysInDay.Select(x => new EventPortraitViewModel(x)).ToList());
                }

                // The first day is always the iteration where startTime equals initStartTime, so
                // the flag can keep only that empty day.
                if (dateViewModels.Any() || (includeStartTimeWithoutEvents && DateUtils.CompareDates(startTime, initStartTime) == 0))
                {
                    // Rows are ordered by Type, highest first, and then by start time ascending.
                    dateViewModels = dateViewModels.OrderByDescending(arg => arg.Type).ThenBy(x => x.StartDate).ToList();
                    dateSection.EventPortraitViewModels = dateViewModels;

                    result.Add(dateSection);
                }

                startTime = startTime.AddDays(1);
            }

            return result;
        }
    }
}
