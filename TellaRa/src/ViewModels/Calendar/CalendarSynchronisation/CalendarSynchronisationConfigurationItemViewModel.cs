using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

/// <summary>
/// One row of the calendar feed overview: whose calendar it is and the feed saved for it, if any.
/// </summary>
public abstract class CalendarSynchronisationConfigurationItemViewModel
{
	protected CalendarSynchronisationConfigurationItemViewModel(CalendarSynchronisationConfigurationItem configuration)
	{
		Configuration = configuration;
	}

	/// <summary>
	/// The saved feed; null while none has been created.
	/// </summary>
	public CalendarSynchronisationConfigurationItem Configuration { get; set; }

	public bool HasConfiguration => Configuration != null;

	public abstract long InstitutionProfileId { get; }

	public abstract string DisplayName { get; }

	public abstract ImageViewModel ProfilePicture { get; }

	/// <summary>
	/// An employee's institution row is the institution's calendar; for anyone else the institution
	/// row is their own calendar, so it shows their own name and picture. Other rows show their own.
	/// </summary>
	private bool ShowsOwnProfile => this is InstitutionCalendarSynchronisationConfigurationViewModel
	                                && !ProfileManager.Instance.IsEmployee()
	                                && ProfileManager.Instance.Profile?.InstitutionProfile != null;

	public string InstitutionalOrDefaultDisplayName => ShowsOwnProfile
		? ProfileManager.Instance.Profile.InstitutionProfile.FullName
		: DisplayName;

	public ImageViewModel InstitutionalOrDefaultProfilePicture => ShowsOwnProfile
		? new ImageViewModel(ProfileManager.Instance.Profile.InstitutionProfile)
		: ProfilePicture;
}
