using Android.Widget;
using TellaRa.Droid.Views.AulaCheckbox;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
	/// <summary>
	/// The views of one status row, kept in the row's Tag (so a Java.Lang.Object) and reused when
	/// the row is recycled.
	/// </summary>
	public class EventViewHolder : Java.Lang.Object
	{
		public TextView DisplayText { get; set; }
		public string Value { get; set; }
		public AulaCheckbox CheckboxItem { get; set; }
	}
}
