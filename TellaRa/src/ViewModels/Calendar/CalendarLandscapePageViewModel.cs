/*
 * Builds the pages of the landscape calendar as fixed-width blocks of days, each a
 * CalendarLandscapeViewModel. Setup must be called first, because it stores the selected date,
 * view date and filter model that every other member reads. The page width comes from the filter's
 * entity column count, and both page builders shift dates by whole multiples of that width.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarLandscapePageViewModel
    {
        public DateTime SelectdDate;
        public DateTime ViewDate;
        private CalendarFilterViewModel _calendarFilterViewModel;

        public void Setup(DateTime selectedDate, DateTime viewDate, CalendarFilterViewModel calendarFilterViewModel)
        {
            SelectdDate = selectedDate;
            ViewDate = viewDate;
            _calendarFilterViewModel = calendarFilterViewModel;
        }

        /// <summary>
        /// Fewer entity columns leave room for more days: 0 or 1 columns give 5 days, 2 give 3, 3
        /// give 2, and any other count, including 4 or more, gives 1. It is recomputed from the
        /// filter on each read, so it follows the current column count.
        /// </summary>
        public int NumberOfDayWillBeShownInLandscape
        {
            get
            {
                switch (_calendarFilterViewModel.NumberOfEntitiesColumnInLandscape)
                {
                    case 0:
                    case 1:
                        return 5;

                    case 2:
                        return 3;

                    case 3:
                        return 2;

                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Builds the previous, current and next pages around viewDate. With a width of 3, they
        /// start 3 days before viewDate, at viewDate, and 3 days after it, covering 9 days in all.
        /// </summary>
        public List<CalendarLandscapeViewModel> GetLandscapeViewModelFor3Weeks(DateTime viewDate)
        {
            return new()
            {
                new CalendarLandscapeViewModel(viewDate.AddDays(-NumberOfDayWillBeShownInLandscape), _calendarFilterViewModel, SelectdDate, NumberOfDayWillBeShownInLandscape),
                new CalendarLandscapeViewModel(viewDate, _calendarFilterViewModel, SelectdDate, NumberOfDayWillBeShownInLandscape),
                new CalendarLandscapeViewModel(viewDate.AddDays(NumberOfDayWillBeShownInLandscape), _calendarFilterViewModel, SelectdDate, NumberOfDayWillBeShownInLandscape),
            };
        }

        public CalendarLandscapeViewModel GetLandscapeViewModelFor1Week(WeekStep pageStep)
        {
            // The offset is counted from SelectdDate rather than ViewDate. The enum's integer
            // value is multiplied by the page width, so a step of -1 with width 5 starts the page
            // 5 days before the selected date.
            return new CalendarLandscapeViewModel(SelectdDate.AddDays((int)pageStep * NumberOfDayWillBeShownInLandscape), _calendarFilterViewModel, SelectdDate, NumberOfDayWillBeShownInLandscape);
        }
    }
}
