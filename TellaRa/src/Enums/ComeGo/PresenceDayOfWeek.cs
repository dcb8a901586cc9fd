/*
 * Weekdays numbered Monday 1 to Sunday 7, unlike System.DayOfWeek, where Sunday is 0.
 */
namespace TellaRa.Enums.ComeGo;

public enum PresenceDayOfWeek
{
    Monday = 1,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
    Sunday
}
