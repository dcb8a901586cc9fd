using MonkeyCache.SQLite;

namespace TellaRa.ViewModels.Calendar
{
	/// <summary>
	/// Why the calendar search was opened.
	/// </summary>
	public enum CalendarMenuSearchPurpose
	{
		ViewOtherCalendar,
		DelegateAccess,
		// The app's name for choosing whose calendar to act on.
		SelectingDelegatedCalendarAccess = DelegateAccess
	}
}
