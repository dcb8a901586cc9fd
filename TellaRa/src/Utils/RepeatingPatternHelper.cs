/*
 * Builds a one-line, localized description of a calendar event's repeat rule.
 * GetRepeatingPatternText dispatches on the concrete repeat type to a daily, weekly or monthly
 * builder. Each builder chooses among translated templates for three cases: ending on a date,
 * ending after a number of occurrences, or never ending. An end date takes precedence over an
 * occurrence limit. Filled templates pass through FormatPattern, which applies string.Format and
 * then strips HTML, and the weekly builder first turns the selected-day mask into a readable list
 * of weekday names.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.ViewModels.Calendar.Repeat;
using I18NPortable;

namespace TellaRa.Utils
{
    public static class RepeatingPatternHelper
    {
        /// <summary>
        /// These are expression-bodied properties, so each access calls Translate again rather than
        /// reusing a cached string.
        /// </summary>
        private static string EventRepeatingPatternDailyNoEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_DAILY_NO_END_DATE".Translate();
        private static string EventRepeatingPatternDailyWithEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_DAILY_WITH_END_DATE".Translate();
        private static string EventRepeatingPatternDailyWithNumberOfOccurrences => "CALENDAR_EVENT_REPEATING_PATTERN_DAILY_WITH_NUMBER_OF_OCCURRENCES".Translate();
        private static string EventRepeatingPatternIntervalNoEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_INTERVAL_NO_END_DATE".Translate();
        private static string EventRepeatingPatternIntervalWithEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_INTERVAL_WITH_END_DATE".Translate();
        private static string EventRepeatingPatternIntervalWithNumberOfOccurrences => "CALENDAR_EVENT_REPEATING_PATTERN_INTERVAL_WITH_NUMBER_OF_OCCURRENCES".Translate();
        private static string EventRepeatingPatternWeeklyNoEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_WEEKLY_NO_END_DATE".Translate();
        private static string EventRepeatingPatternWeeklyWithEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_WEEKLY_WITH_END_DATE".Translate();
        private static string EventRepeatingPatternWeeklyWithNumberOfOccurrences => "CALENDAR_EVENT_REPEATING_PATTERN_WEEKLY_WITH_NUMBER_OF_OCCURRENCES".Translate();
        private static string SingularWeek => "CALENDAR_EVENT_REPEATING_PATTERN_WEEKLY_SINGULAR_SUFFIX".Translate();
        private static string PluralWeek => "CALENDAR_EVENT_REPEATING_PATTERN_WEEKLY_PLURAL_SUFFIX".Translate();
        private static string EventRepeatingPatternMonthlyNoEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_MONTHLY_NO_END_DATE".Translate();
        private static string EventRepeatingPatternMonthlyWithEndDate => "CALENDAR_EVENT_REPEATING_PATTERN_MONTHLY_WITH_END_DATE".Translate();
        private static string EventRepeatingPatternMonthlyWithNumberOfOccurrences => "CALENDAR_EVENT_REPEATING_PATTERN_MONTHLY_WITH_NUMBER_OF_OCCURRENCES".Translate();
        
        /// <summary>
        /// Any other RepeatTypeData subtype, or a null argument, matches no type pattern and falls
        /// to the discard arm, which returns an empty string.
        /// </summary>
        public static string GetRepeatingPatternText(RepeatTypeData repeatType, bool shouldShowOccurrenceEndDate = false)
        {
            return repeatType switch
            {
                RepeatTypeDaily daily => GetTextForDailyRepeatingPattern(daily, shouldShowOccurrenceEndDate),
                RepeatTypeWeekly weekly => GetTextForWeeklyRepeatingPattern(weekly, shouldShowOccurrenceEndDate),
                RepeatTypeMonthly monthly => GetTextForMonthlyRepeatingPattern(monthly, shouldShowOccurrenceEndDate),
                _ => string.Empty
            };
        }

        private static string FormatPattern(string pattern, params object[] args)
        {
            // Placeholders are filled first and the markup is removed afterwards, so HTML that
            // comes from a template or from an argument is stripped as well.
            return HtmlUtils.StripHtml(string.Format(pattern, args), true);
        }

        private static string GetTextForDailyRepeatingPattern(RepeatTypeDaily repeatTypeDaily, bool shouldShowOccurrenceEndDate)
        {
            // An Interval of 1 selects the plain daily templates, while an Interval of 3 selects
            // the interval templates and passes 3 as the first format argument.
            var isRepeatingWithInterval = repeatTypeDaily.Interval > 1;
            if (repeatTypeDaily.OccurenceEndDate.HasValue)
            {
                // When the flag is false, LastOccurrenceDate is shown instead of the stored end
                // date, so in that case it must have a value.
                var occurrenceEndDate = shouldShowOccurrenceEndDate 
                    ? repeatTypeDaily.OccurenceEndDate.Value.GetDayIncludeMonthAndYear() 
                    : repeatTypeDaily.LastOccurrenceDate.Value.GetDayIncludeMonthAndYear();
                
                return isRepeatingWithInterval 
                    ? FormatPattern(EventRepeatingPatternIntervalWithEndDate, repeatTypeDaily.Interval, occurrenceEndDate) 
                    : FormatPattern(EventRepeatingPatternDailyWithEndDate, occurrenceEndDate);
            }
            // A null, zero or negative limit falls through to the templates with no end.
            if (repeatTypeDaily.OccurenceLimit != null && repeatTypeDaily.OccurenceLimit > 0)
            {
                return isRepeatingWithInterval 
                    ? FormatPattern(EventRepeatingPatternIntervalWithNumberOfOccurrences, repeatTypeDaily.Interval, repeatTypeDaily.OccurenceLimit) 
                    : FormatPattern(EventRepeatingPatternDailyWithNumberOfOccurrences, repeatTypeDaily.OccurenceLimit);
            }
            return isRepeatingWithInterval 
                ? FormatPattern(EventRepeatingPatternIntervalNoEndDate, repeatTypeDaily.Interval)
                : EventRepeatingPatternDailyNoEndDate;
        }

        private static string GetTextForWeeklyRepeatingPattern(RepeatTypeWeekly repeatTypeWeekly, bool shouldShowOccurrenceEndDate)
        {
            // Each position in the list is a weekday index, and true means that day is selected.
            var days = repeatTypeWeekly.SelectedDaysInWeekArray.ToList();
            if (repeatTypeWeekly.OccurenceEndDate != null)
            {
                var endDate = shouldShowOccurrenceEndDate 
                    ? repeatTypeWeekly.OccurenceEndDate.Value.GetDayIncludeMonthAndYear() 
                    : repeatTypeWeekly.LastOccurrenceDate.Value.GetDayIncludeMonthAndYear();
                return FormatPattern(EventRepeatingPatternWeeklyWithEndDate, GetWeekdaysFromWeekdayMask(days), endDate);
            }
            if (repeatTypeWeekly.OccurenceLimit != null && repeatTypeWeekly.OccurenceLimit > 0)
            {
                return FormatPattern(EventRepeatingPatternWeeklyWithNumberOfOccurrences, GetWeekdaysFromWeekdayMask(days), 
                    repeatTypeWeekly.OccurenceLimit, repeatTypeWeekly.OccurenceLimit > 1 ? PluralWeek : SingularWeek);
            }
            return FormatPattern(EventRepeatingPatternWeeklyNoEndDate, GetWeekdaysFromWeekdayMask(days));
        }

        private static string GetTextForMonthlyRepeatingPattern(RepeatTypeMonthly repeatTypeMonthly, bool shouldShowOccurrenceEndDate)
        {
            if (repeatTypeMonthly.OccurenceEndDate != null)
            {
                var occurrenceEndDate = shouldShowOccurrenceEndDate 
                    ? repeatTypeMonthly.OccurenceEndDate.Value.GetDayIncludeMonthAndYear() 
                    : repeatTypeMonthly.LastOccurrenceDate.Value.GetDayIncludeMonthAndYear();
                // DayInMonth fills the first placeholder in all three monthly templates.
                return FormatPattern(EventRepeatingPatternMonthlyWithEndDate, repeatTypeMonthly.DayInMonth, occurrenceEndDate);
            }
            if (repeatTypeMonthly.OccurenceLimit != null && repeatTypeMonthly.OccurenceLimit > 0)
            {
                return FormatPattern(EventRepeatingPatternMonthlyWithNumberOfOccurrences, repeatTypeMonthly.DayInMonth, repeatTypeMonthly.OccurenceLimit);
            }
            return FormatPattern(EventRepeatingPatternMonthlyNoEndDate, repeatTypeMonthly.DayInMonth);
        }

        private static string GetWeekdaysFromWeekdayMask(List<bool> weekdayMask)
        {
            var weekdays = new List<string>();
            // An empty mask, like a mask with no true entries, yields an empty string, which is
            // then substituted into the weekly template.
            if (weekdayMask.Count == 0)
            {
                return string.Empty;
            }

            for (var day = 0; day < weekdayMask.Count; day++)
            {
                if (!weekdayMask[day])
                {
                    continue;
                }
                
                // The list index is cast directly to WeekDay, so the mask order must match the
                // order of the enum values.
                var weekday = (WeekDay)day;
                weekdays.Add(weekday.ToFriendlyString().ToLower());
            }

            if (weekdays.Count == 0)
            {
                return string.Empty;
            }
                
            // For a mask that is true at indexes 0, 2 and 4, the first two names are joined with
            // ", " and the third is appended after " og ". With one selected day, GetRange(0, 0)
            // is empty and only that day's name is returned.
            var firstWeekdays = string.Join(", ", weekdays.GetRange(0, weekdays.Count - 1));
            var lastWeekday = weekdays.Last();
                
            return weekdays.Count > 1 ? $"{firstWeekdays} og {lastWeekday}" : lastWeekday;
        }
    }
}
