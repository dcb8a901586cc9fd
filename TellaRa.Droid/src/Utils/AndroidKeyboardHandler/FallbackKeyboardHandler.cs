/*
 * Last-resort keyboard opener that goes through InputMethodManager directly. It returns false when
 * no input method service is available or an exception occurs, and true otherwise. In the
 * manager's handler chain, a false result lets the next handler try.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using TellaRa.Enums;
using TellaRa.Utils;
using System;

namespace TellaRa.Droid.Utils.AndroidKeyboardHandler
{
    public class FallbackKeyboardHandler : IKeyboardHandler
    {
        public bool ShowKeyboard(Context context, View view)
        {
            var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // The system service may be missing or of another type. That is logged as a warning
            // rather than thrown.
            if (inputMethodManager == null)
            {
                LogUtils.LogMessageForReport(
                    message: "FallbackKeyboardHandler: InputMethodManager is null.",
                    logLevel: LogLevel.Warning,
                    additionalInfo: $"Context: {context}, View ID: {view.Id}, " +
                                     $"View Visibility: {view.Visibility}, View Focusable: {view?.Focusable}.");
                return false;
            }

            try
            {
                // The input connection is restarted for the view first, so the IME binds to it
                // before the show request.
                inputMethodManager.RestartInput(view);
                // The Implicit flag asks for the keyboard without forcing it.
                bool success = inputMethodManager.ShowSoftInput(view, ShowFlags.Implicit);
                if (!success)
                {
                    // If the implicit request is refused, a forced toggle is tried as a second
                    // step.
                    inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
                }
                // Returns true even after the toggle, because ToggleSoftInput reports no result.
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged at Critical level and reported as failure, so the caller
                // can continue with other handlers.
                LogUtils.LogExceptionForReport(
                    e,
                    message: "Error toggling soft input in FallbackKeyboardHandler",
                    logLevel: LogLevel.Critical,
                    extraInfo: $"Context: {context}, View ID: {view.Id}, " +
                                     $"View Visibility: {view?.Visibility}, View Focusable: {view?.Focusable}.");
                return false;
            }
        }
    }
}
