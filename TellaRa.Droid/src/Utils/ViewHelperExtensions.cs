using System.Linq;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Small view helpers that the screens call on their controls.
    /// </summary>
    public static class ViewHelperExtensions
    {
        /// <summary>
        /// Once the container is laid out, the target (a screen's title) gets the focus, so that a
        /// screen reader starts reading there.
        /// </summary>
        public static void RequestFocusOnView(this View container, View target)
        {
            if (container == null || target == null)
                return;

            container.Post(() => target.MoveAccessibilityFocusHere());
        }

        /// <summary>
        /// Keeps the text at most maxLength characters while typing, beside the filters the field
        /// already has.
        /// </summary>
        public static void AddTextLengthLimit(this EditText editText, int maxLength)
        {
            var filters = editText.GetFilters().Where(filter => filter is not InputFilterLengthFilter).ToList();
            filters.Add(new InputFilterLengthFilter(maxLength));
            editText.SetFilters(filters.ToArray());
        }

        /// <summary>
        /// A disabled button is dimmed to the given alpha; an enabled one is fully opaque.
        /// </summary>
        public static void UpdateButtonAlphaFromState(this Button button, float disabledAlpha)
        {
            button.Alpha = button.Enabled ? 1f : disabledAlpha;
        }

        public static int ConvertDpToPixels(this int dp)
        {
            return MeasureUnitUtils.ConvertDpToPixels(dp);
        }
    }
}
