using Android.Graphics;
using Android.Widget;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// The EditTextUtils class contains a static method to set an EditText to a disabled state.
    /// It provides a utility function to change the background and enabled state of an EditText view.
    /// </summary>
    public static class EditTextUtils
    {
        /// <summary>
        /// This is an extension utility method to enable or disable an editor
        /// </summary>
        /// <param name="editText">The edit text where utilite should be apply to</param>
        /// <param name="disabled">Wether the edit text should be disabled or not</param>
        public static void SetDisabledForEditor(this EditText editText, bool disabled)
        {
            // Disabled editors lose the frame and show a transparent background, so the text reads
            // as plain content rather than an input box.
            if (disabled)
            {
                editText.SetBackgroundColor(Color.Transparent);
                editText.Enabled = false;
            }
            else
            {
                // Re-enabling restores the bordered frame drawable, which replaces the transparent
                // background set when disabled.
                editText.SetBackgroundResource(Resource.Drawable.textbox_background_frame_border);
                editText.Enabled = true;
            }
        }
    }
}
