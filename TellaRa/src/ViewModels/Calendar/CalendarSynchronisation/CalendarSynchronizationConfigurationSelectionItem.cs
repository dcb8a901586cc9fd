/*
 * Wraps one calendar EventType as a selectable item, showing its friendly name as Text while
 * keeping the enum value for building feed filter requests.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

public class CalendarSynchronizationConfigurationSelectionItem : SelectionControl
{
	public CalendarSynchronizationConfigurationSelectionItem(
		EventType eventType,
		bool isSelected)
	{
		ConfigurationEventType = eventType;
		Text = EventTypeUtils.ToFriendlyString(eventType);
		IsSelected = isSelected;
	}

	public EventType ConfigurationEventType { get; set; }
}
