/*
 * Adapts a synchronisation configuration item to one institution: the profile id, display name and
 * picture come from the Institution rather than the base dto, and the picture is built once at
 * construction.
 */
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

public class InstitutionCalendarSynchronisationConfigurationViewModel : CalendarSynchronisationConfigurationItemViewModel
{
	private readonly Institution _institution;
	public InstitutionCalendarSynchronisationConfigurationViewModel(Institution institution, CalendarSynchronisationConfigurationItem dto) : base(dto)
	{
		_institution = institution;
		ProfilePicture = new ImageViewModel(_institution);
	}
	
	public override long InstitutionProfileId => _institution.InstitutionProfileId;
	public override string DisplayName => _institution.Name;
	public override ImageViewModel ProfilePicture { get; }
}
