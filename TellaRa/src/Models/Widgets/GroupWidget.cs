/*
 * Links a widget to a group, with a flag for dashboard visibility.
 */
using TellaRa.Models.ProfileModels;

namespace TellaRa.Models.Widgets;

public class GroupWidget
{
	public long Id { get; set; }
	public WidgetDto? Widget { get; set; }
	public bool ShowOnDashboard { get; set; }
}
