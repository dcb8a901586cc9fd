/*
 * Groups birthdays under one date, with a heading made of that date's weekday name followed by its
 * date and year.
 */
using TellaRa.Utils;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Calendar.Birthday
{
    public class BirthdayGroupViewModel
    {
        public DateTime Date { set; get; }

        public List<BirthdayViewModel> Birthdays { set; get; }
        public string SectionDateText => DateUtils.GetDayOfWeekString(Date.DayOfWeek) + " " + DateUtils.GetDateAndYear(Date);
    }
}
