/*
 * Groups vacation dates into calendar weeks, each with its own validation manager, and builds
 * these groups either from a date range or from guardian vacation intervals.
 * GenerateWeekVacationDateList first expands the range into weekdays through VacationDate, then
 * groups them. Both grouping methods key each date by the year of its week's Monday and a week
 * number, and wrap every date in a VacationDateRegisterViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.ComeGo;
using TellaRa.Plugins;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using static I18NPortable.Extensions;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class WeekVacationDate : BaseViewModel, IViewModelValidation
    {
        public const int WholeWeekDays = 5;
        public string WeekNumberString => ("CALENDAR_WEEK_TEXT".Translate()) + " "+ WeekNumber.ToString();
        public string MonthString => DateUtils.GetFullMonthAndYearFromDate(VacationDates.First().Date);
        public int WeekNumber { get; }

        [AulaInnerValidation]
        public List<VacationDateRegisterViewModel> VacationDates { get; set; }
        
        /// <summary>
        /// Each week gets its own ControlValidationManager instance, created once with the object.
        /// </summary>
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();
        
        public WeekVacationDate(int weekNumber, List<VacationDateRegisterViewModel> vacationDates)
        {
            WeekNumber = weekNumber;
            VacationDates = vacationDates;

            // The flag for the inserted entry comes from the first date, or false when the list is
            // empty.
            var isPresenceTimesRequired = vacationDates.FirstOrDefault()?.IsPresenceTimesRequired ?? false;
            
            // A list of exactly five days, such as a full Monday to Friday from the range
            // generator, gains an extra entry at index 0. This changes the caller's list too,
            // since VacationDates is the same reference.
            if (vacationDates.Count == WholeWeekDays)
                VacationDates.Insert(0, new VacationDateRegisterViewModel(true, isPresenceTimesRequired));
        }

        public override int GetHashCode()
        {
            // The hash comes from VacationDates only, so WeekNumber plays no part in it.
            return Utils.GenerateHashCode(VacationDates);
        }

        public static List<WeekVacationDate> SortVacationDateListPrWeek(List<VacationDate> vacationDateList)
        {
            if(vacationDateList.Any())
                return vacationDateList
                    .GroupBy(x =>
                    {
                        DateTime firstDayInWeek = x.Date;
                        // (DayOfWeek + 6) % 7 counts days since Monday: Sunday (0) gives 6 and
                        // Wednesday (3) gives 2, so the subtraction lands on that week's Monday.
                        firstDayInWeek = firstDayInWeek.AddDays(-(((int) x.Date.DayOfWeek + 6) % 7));
                        
                        // The year comes from the Monday rather than from the date itself, so a
                        // week that crosses New Year keeps one key for all its days.
                        return new
                        {
                            Year = firstDayInWeek.Year,
                            Week = ParentsComeGoViewModel.GetIso8601WeekOfYear(x.Date)
                        };
                    })
                    .Select(week => new WeekVacationDate(week.Key.Week, week.Select(date => new VacationDateRegisterViewModel(date)).ToList()))
                    .ToList();
            
            return new List<WeekVacationDate>();
        }
        public static List<WeekVacationDate> SortGuardianRegisterVacationIntervalsListPrWeek(GuardianRegisterVacationIntervals[] vacationDateList, bool isPresenceTimesRequired)
        {
            // An empty array gives an empty list; unlike the other method, the presence-times flag
            // is passed into each wrapped date here.
            if(vacationDateList.Any())
                return vacationDateList
                    .GroupBy(x =>
                    {
                        DateTime firstDayInWeek = x.Date;
                        firstDayInWeek = firstDayInWeek.AddDays(-(((int) x.Date.DayOfWeek + 6) % 7));
                        
                        return new
                        {
                            Year = firstDayInWeek.Year,
                            Week = ParentsComeGoViewModel.GetIso8601WeekOfYear(x.Date)
                        };
                    })
                    .Select(week => new WeekVacationDate(week.Key.Week, week.Select(date => new VacationDateRegisterViewModel(date, isPresenceTimesRequired)).ToList()))
                    .ToList();
            
            return new List<WeekVacationDate>();
        }

        public static List<WeekVacationDate> GenerateWeekVacationDateList(DateTime? startDate, DateTime? endDate, bool isPresenceTimesRequired)
        {
            return SortVacationDateListPrWeek(VacationDate.GenerateVacationDateList(startDate, endDate, isPresenceTimesRequired));
        }
    }
}
