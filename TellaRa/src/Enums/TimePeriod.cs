/*
 * Time span choices from none up to one year, numbered 0 through 5.
 */
namespace TellaRa.Enums;

public enum TimePeriod
{
    None,
    TwoWeeks,
    OneMonth,
    ThreeMonths,
    SixMonths,
    OneYear
}
