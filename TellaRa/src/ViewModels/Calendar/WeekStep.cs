/*
 * Week navigation steps with signed values, so an int cast gives -1, 0 or +1.
 */
namespace TellaRa.ViewModels.Calendar
{
	public enum WeekStep
	{
		Previous = -1,

		Now = 0,

		Next = 1,

	}
}
