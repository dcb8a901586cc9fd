/*
 * Wraps one entry in a calendar portrait list: either a birthday, or a single event timeslot under
 * the date it is sorted into. The constructor used decides which: the birthday one sets only
 * BirthdayViewModel, while the event one builds the timeslot display model and keeps the date. Id
 * and Type then branch on which was set, and Id is what EventPortraitViewModelComparer matches on.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Extensions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.common;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class EventPortraitViewModel
    {
        /// <summary>
        /// Date the entry is listed under; it stays default for birthdays and is the fallback for
        /// StartDate when no timeslot exists.
        /// </summary>
        private readonly DateTime _sortedUnderDate;

        public long Id
        {
            get
            {
                // Birthdays use the person's institution profile id and events their event id, so
                // duplicate entries are matched by these numbers.
                if (Type == EventPortraitType.Birthday)
                {
                    return BirthdayViewModel.InstitutionProfileId;
                }
                return TimeslotDisplayViewModel.BaseEventViewModel.EventId;
            }
        }

        public bool IsNeedDecorateWithExclamationMark { get; set; }

        public EventTimeslotDisplayViewModel TimeslotDisplayViewModel { get; set; }

        public DateTime StartDate => TimeslotDisplayViewModel?.Timeslot?.StartTime ?? _sortedUnderDate;
        public BirthdayViewModel BirthdayViewModel { get; set; }

        public EventPortraitType Type
        {
            get
            {
                if (BirthdayViewModel != null)
                {
                    return EventPortraitType.Birthday;
                }

                if (TimeslotDisplayViewModel.BaseEventViewModel is EventViewModel eventViewModel)
                {
                    // The all-day check takes the listing date, so the result is decided per date
                    // rather than per event.
                    if (eventViewModel.EventIsReallyAnAllDayEvent(_sortedUnderDate))
                    {
                        return EventPortraitType.AllDay;
                    }
                    return EventPortraitType.Event;
                }
                return EventPortraitType.Event;
            }
        }

        public EventPortraitViewModel(BaseEventViewModel baseEventViewModel, DateTime sortedUnderDate, TimeslotInDate timeslotInDate, CalendarFilterViewModel calendarFilterViewModel)
        {

            _sortedUnderDate = sortedUnderDate;
            TimeslotDisplayViewModel = new(baseEventViewModel, timeslotInDate, sortedUnderDate, calendarFilterViewModel);
        }

        public EventPortraitViewModel(BirthdayViewModel birthdayViewModel)
        {
            BirthdayViewModel = birthdayViewModel;
        }

        /// <summary>
        /// Both access texts read the timeslot display model, which only the event constructor
        /// sets.
        /// </summary>
        public string AccessStartTime => "ALERT_FROM".Translate() + " " + TimeslotDisplayViewModel.StartTime;

        public string AccessEndTime => "ALERT_TO".Translate() + " " + TimeslotDisplayViewModel.EndTime;
    }
}
