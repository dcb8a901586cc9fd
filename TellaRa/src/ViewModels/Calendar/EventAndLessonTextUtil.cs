/*
 * Builds the HTML snippets shown as an event's or lesson's date line: a date and time range, a
 * bracketed duration or all-day label, and optionally a struck-through earlier date.
 * GetDateTimeText and GetTimeSpanText produce the plain pieces that CreateFormattedDateTimeText
 * wraps in coloured spans.
 */
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public static class EventAndLessonTextUtil
    {
        private static string AllDayText => "CALENDAR_LABEL_EVENT_ALL_DAY".Translate();

        /// <summary>
        /// Colour strings inserted as given into the style attributes, one for the main date and
        /// one shared by the duration and the old date.
        /// </summary>
        public class HexColorOfDateTimeFormattedTextArgument
        {
            public required string DateTextColor { get; init; }

            public required string TimeSpanAndOldDateTimeTextColor { get; init; }
        }

        public static string CreateFormattedDateTimeText(
            HexColorOfDateTimeFormattedTextArgument textColorArgument,
            string dateTimeText,
            string timeSpanText,
            string oldDateTimeText = null)
        {
            var mainDateTimeText = $"<span style=\"color: {textColorArgument.DateTextColor}; font-family: Lato;\">{dateTimeText}&nbsp;</span>" +
                $"<span style=\"color: {textColorArgument.TimeSpanAndOldDateTimeTextColor}; font-family: Lato;\"> {timeSpanText}</span>";
            // With an old date, a line break and a half-line spacer precede it in line-through
            // style; null or empty adds nothing, leaving only a trailing space after the main
            // text.
            var additionalText = !string.IsNullOrEmpty(oldDateTimeText) ? $"<br>\n<div style=\"height: 0.5em;\"></div>\n<span style=\"color: {textColorArgument.TimeSpanAndOldDateTimeTextColor}; text-decoration: line-through; font-family: Lato;\">{oldDateTimeText}</span>" : string.Empty;
            return mainDateTimeText + " " + additionalText;
        }

        public static string GetTimeSpanText(DateTime startDate, DateTime endDate, bool isAllDayEvent)
        {
            if (!isAllDayEvent)
            {
                // Duration is end minus start; e.g. 09:00 to 10:30 passes a 1.5-hour span to
                // ToReadableString.
                return "(" + (endDate - startDate).ToReadableString() + ")";
            }
            else
            {
                return "(" + AllDayText + ")";
            }
        }

        public static string GetDateTimeText(DateTime startDate, DateTime endDate)
        {
            var startDateText = startDate.GetDayIncludeWeekDayMonthAndYear().CapitalizeFirstCharacter();
            var startTimeText = DateUtils.GetTime(startDate);
            var endDateText = endDate.GetDayIncludeWeekDayMonthAndYear().CapitalizeFirstCharacter();
            var endTimeText = DateUtils.GetTime(endDate);

            // On the same calendar date, the date is shown once with both times; otherwise each
            // side carries its own date. Non-breaking spaces keep each piece together when the
            // text wraps.
            bool isSameDate = DateUtils.CompareDates(startDate, endDate) == 0;

            if (isSameDate)
            {
                return $"{startDateText}&nbsp;&nbsp;{StringUtils.MidDotChar}&nbsp;&nbsp;{startTimeText}&nbsp;-&nbsp;{endTimeText}";
            }
            else
            {
                return $"{startDateText}&nbsp;{StringUtils.MidDotChar}&nbsp;{startTimeText}&nbsp;-&nbsp;{endDateText}&nbsp;{StringUtils.MidDotChar}&nbsp;{endTimeText}";
            }
        }
    }
}
