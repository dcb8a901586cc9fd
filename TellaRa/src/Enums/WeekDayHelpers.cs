/*
 * Translates each WeekDay into its localized day name, with an empty string for unlisted values.
 * ToFriendlyUpperString builds on ToFriendlyString and upper-cases the result with the current
 * culture. It therefore also returns an empty string for unlisted days.
 */
using I18NPortable;

namespace TellaRa.Enums
{
    public static class WeekDayHelpers
    {
        public static string ToFriendlyString(this WeekDay day)
        {
            switch (day)
            {
                case WeekDay.Monday:
                    return "DATETIME_MONDAY".Translate();
                case WeekDay.Tuesday:
                    return "DATETIME_TUESDAY".Translate();
                case WeekDay.Wednesday:
                    return "DATETIME_WEDNESDAY".Translate();
                case WeekDay.Thursday:
                    return "DATETIME_THURSDAY".Translate();
                case WeekDay.Friday:
                    return "DATETIME_FRIDAY".Translate();
                case WeekDay.Saturday:
                    return "DATETIME_SATURDAY".Translate();
                case WeekDay.Sunday:
                    return "DATETIME_SUNDAY".Translate();
                default:
                    return string.Empty;
            }
        }

        public static string ToFriendlyUpperString(this WeekDay day)
        {
            return day.ToFriendlyString().ToUpper();
        }
    }
}
