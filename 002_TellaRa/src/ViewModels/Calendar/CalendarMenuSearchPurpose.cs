using MonkeyCache.SQLite;

namespace TellaRa.ViewModels.Calendar
{
	/// <summary>
	/// Why the calendar search was opened.
	/// </summary>
	public enum CalendarMenuSearchPurpose
	{
		ViewOtherCalendar,
		DelegateAccess
	}
}
