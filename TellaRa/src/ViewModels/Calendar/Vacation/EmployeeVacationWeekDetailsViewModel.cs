/*
 * Turns one week's vacation result DTO into a view model with one VacationDayViewModel per day,
 * and passes the same childrenTotal to every day.
 */
using TellaRa.DTOs.Calendar.Vacation;
using I18NPortable;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Calendar.Vacation
{
    public class EmployeeVacationWeekDetailsViewModel
    {
        public static string WeekHeaderText => I18N.Current.Translate("CALENDAR_WEEK_TEXT").ToUpper();
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int WeekNumber { get; set; }
        public List<VacationDayViewModel> VacationDays { get; set; }

        /// <summary>
        /// Adds the week number after the uppercased header: week 7 gives the header, a space, and
        /// 7.
        /// </summary>
        public string ShownWeekText => WeekHeaderText + " " + WeekNumber.ToString();

        public EmployeeVacationWeekDetailsViewModel(VacationWeekResultDto weekResultDto, int childrenTotal)
        {
            // A null DTO returns early, leaving VacationDays null and both dates at
            // DateTime.MinValue; a DTO whose VacationDays is null gives an empty list.
            if (weekResultDto == null) return;
            FromDate = weekResultDto.FromDate;
            ToDate = weekResultDto.ToDate;
            WeekNumber = weekResultDto.WeekNumber;
            VacationDays = new List<VacationDayViewModel>();
            weekResultDto.VacationDays?.ForEach(x => VacationDays.Add(new VacationDayViewModel(x,childrenTotal)));
        }
    }
}
