using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.ProfileModels;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

/// <summary>
/// A guardian's feed for one child; the profile id, name and picture come from the child.
/// </summary>
public class ChildCalendarSynchronisationConfigurationViewModel : CalendarSynchronisationConfigurationItemViewModel
{
	private readonly ChildProfile _child;

	public ChildCalendarSynchronisationConfigurationViewModel(ChildProfile child, CalendarSynchronisationConfigurationItem dto) : base(dto)
	{
		_child = child;
		ProfilePicture = new ImageViewModel(_child);
	}

	public override long InstitutionProfileId => _child.InstProfileId;
	public override string DisplayName => _child.Name;
	public override ImageViewModel ProfilePicture { get; }
}
