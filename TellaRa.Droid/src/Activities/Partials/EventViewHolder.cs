using Android.Widget;
using TellaRa.Droid.Views.AulaCheckbox;

namespace TellaRa.Droid.Activities.Partials
{
    /// <summary>
    /// The views of one checkbox row of a list adapter, kept in the row view's tag so a recycled
    /// row is bound without looking its views up again.
    /// </summary>
    public class EventViewHolder : Java.Lang.Object
    {
        public TextView DisplayText { get; set; }
        public string Value { get; set; }
        public AulaCheckbox CheckboxItem { get; set; }
    }
}
