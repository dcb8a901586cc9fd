/*
 * Turns a date range into a list of weekday entries that each carry the same presence-times flag,
 * and formats each entry for display.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Utils;
using DayOfWeek = System.DayOfWeek;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class VacationDate
    {
        public DateTime Date { get; set; }
        public bool IsPresenceTimesRequired { get; set; }

        /// <summary>
        /// DateString joins the weekday text with the day of the month, so the 7th of a month reads
        /// as its weekday, " - ", then 7.
        /// </summary>
        public string DateString => DateUtils.GetDayOfWeekString(Date) + " - " + Date.Day.ToString();
        
        public VacationDate() {}
        
        public VacationDate(DateTime date, bool isPresenceTimesRequired)
        {
            Date = date;
            IsPresenceTimesRequired = isPresenceTimesRequired;
        }

        /// <summary>
        /// Returns an empty list when either bound is null; otherwise it walks day by day from
        /// startDate, as long as CompareDates returns less than 1 against endDate.
        /// </summary>
        public static List<VacationDate> GenerateVacationDateList(DateTime? startDate, DateTime? endDate, bool isPresenceTimesRequired)
        {
            if (startDate != null && endDate != null)
            {
                DateTime startDateTemp = (DateTime)startDate;
                List<VacationDate> vacationDates = new List<VacationDate>();
                while (DateUtils.CompareDates(startDateTemp, (DateTime)endDate) < 1)
                {               
                    // Saturdays and Sundays only advance the cursor, so they never appear in the
                    // result and each week contributes at most five entries.
                    if (startDateTemp.DayOfWeek == DayOfWeek.Saturday || startDateTemp.DayOfWeek == DayOfWeek.Sunday)
                    {
                        startDateTemp = startDateTemp.AddDays(1);
                    }
                    else
                    {
                        // Every kept day gets the same isPresenceTimesRequired value passed by the
                        // caller.
                        vacationDates.Add(new VacationDate(startDateTemp, isPresenceTimesRequired));
                        startDateTemp = startDateTemp.AddDays(1);
                    }
                }

                
                return vacationDates;
            }

            return new List<VacationDate>();
        }
    }
}
