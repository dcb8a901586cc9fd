using Android.Content;
using Android.Views;

namespace TellaRa.Droid.Utils.AndroidKeyboardHandler
{
    /// <summary>
    /// Android Keyboard Handler
    /// </summary>
    public interface IKeyboardHandler
    {
        /// <summary>
        /// Show Android keyboard
        /// </summary>
        /// <param name="context">The app context</param>
        /// <param name="view">The editText initated the keyboard</param>
        bool ShowKeyboard(Context context, View view);
    }
}
