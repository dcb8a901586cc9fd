/*
 * Classifies calendar items as event, title or birthday.
 */
namespace TellaRa.Models.Calendar.Event;

public enum ItemType
{
    Event,
    Title,
    Birthday
}
