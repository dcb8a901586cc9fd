/*
 * Classifies my-calendar items as body or title entries.
 */
namespace TellaRa.Models.Calendar.MyCalendar;

public enum MyCalendarItemType
{
    Body,
    Title
}
