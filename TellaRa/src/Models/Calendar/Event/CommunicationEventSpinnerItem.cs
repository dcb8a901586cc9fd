/*
 * Pairs a display label with an untyped value for one selectable entry.
 */
namespace TellaRa.Models.Calendar.Event;

public class CommunicationEventSpinnerItem
{
    public string DisplayName { get; set; }

    public object Value { get; set; }
}
