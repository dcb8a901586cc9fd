/*
 * Gives translated weekday names for PresenceDayOfWeek values, in normal and upper-case form.
 */
using I18NPortable;

namespace TellaRa.Enums.ComeGo;

public static class DayOfWeekHelpers {
    public static String ToFriendlyString(this PresenceDayOfWeek day) {
        switch (day) {
            case PresenceDayOfWeek.Monday:
                return "DATETIME_MONDAY".Translate();
            case PresenceDayOfWeek.Tuesday:
                return "DATETIME_TUESDAY".Translate();
            case PresenceDayOfWeek.Wednesday:
                return "DATETIME_WEDNESDAY".Translate();
            case PresenceDayOfWeek.Thursday:
                return "DATETIME_THURSDAY".Translate();
            case PresenceDayOfWeek.Friday:
                return "DATETIME_FRIDAY".Translate();
            case PresenceDayOfWeek.Saturday:
                return "DATETIME_SATURDAY".Translate();
            case PresenceDayOfWeek.Sunday:
                return "DATETIME_SUNDAY".Translate();
            // Values outside the seven named days give an empty string rather than throwing.
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Parameterless ToUpper is culture-sensitive, so casing follows the current culture. An
    /// unmatched day stays an empty string.
    /// </summary>
    public static String ToFriendlyUpperString(this PresenceDayOfWeek day) {
        return day.ToFriendlyString().ToUpper();
    }
}
