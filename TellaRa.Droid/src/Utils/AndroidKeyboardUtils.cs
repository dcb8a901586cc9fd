using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using TellaRa.Droid.Utils.AndroidKeyboardHandler;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Shows and hides the soft keyboard for a screen or a view.
    /// </summary>
    public static class AndroidKeyboardUtils
    {
        /// <summary>
        /// The modern handler is tried first; the fallback one forces the keyboard when it fails.
        /// </summary>
        private static readonly KeyboardHandlerManager _keyboardHandlerManager = new KeyboardHandlerManager(
            new IKeyboardHandler[] { new ModernKeyboardHandler(), new FallbackKeyboardHandler() });

        public static void ShowKeyboard(Context context, View view)
        {
            if (context == null || view == null)
                return;

            _keyboardHandlerManager.ShowKeyboard(context, view);
        }

        /// <summary>
        /// Hides the keyboard of the view that has the focus in the activity's window.
        /// </summary>
        public static void HideKeyboard(Activity activity)
        {
            if (activity == null)
                return;

            HideKeyboard(activity, activity.CurrentFocus ?? activity.Window?.DecorView);
        }

        public static void HideKeyboard(Context context, View view)
        {
            if (context == null || view == null)
                return;

            var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}
