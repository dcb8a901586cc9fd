using Android.Content;
using Android.Views.InputMethods;
using TellaRa.Droid.Utils;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.CrossPlatformServices.KeyboardService
{
    /// <summary>
    /// Hides the soft keyboard of the activity on screen.
    /// </summary>
    public class AndroidKeyboardService : ICrossPlatformKeyboardService
    {
        public void HideKeyboard()
        {
            var activity = MainApplication.CurrentActivity;
            if (activity == null)
                return;

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // With no focused view, the decor view gives the token of the same window.
                var view = activity.CurrentFocus ?? activity.Window.DecorView;
                var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            });
        }
    }
}
