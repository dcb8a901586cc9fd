/*
 * Opens the soft keyboard through the WindowInsetsController API on Android 12 and later. It then
 * reports success only if the view's root window insets show a keyboard area. On older versions,
 * non-Activity contexts or a missing window, it logs a warning and returns false. A fallback
 * handler can then take over.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.Core.View;
using TellaRa.Enums;
using TellaRa.Utils;
using System;

namespace TellaRa.Droid.Utils.AndroidKeyboardHandler
{
    public class ModernKeyboardHandler : IKeyboardHandler
    {
        public bool ShowKeyboard(Context context, View view)
        {
            // All three preconditions must hold: an Activity context, a non-null window, and API
            // 31 or higher. The pattern variable activity is used below.
            if (context is not Activity activity || activity.Window == null || !IsAndroidVersionSupportingImeInsets())
            {
                LogUtils.LogMessageForReport(
                    message: $"ModernKeyboardHandler: Preconditions failed.",
                    logLevel: LogLevel.Warning,
                    additionalInfo: $"Context is Activity: {context is Activity}, " +
                                     $"Activity.Window is null: {(context is Activity && ((Activity)context).Window == null)}, " +
                                     $"IME Insets Supported: {IsAndroidVersionSupportingImeInsets()}.");
                return false;
            }

            WindowInsetsControllerCompat? imeController = WindowCompat.GetInsetsController(activity.Window, view);
            if (imeController == null)
            {
                LogUtils.LogMessageForReport(
                    message: "ModernKeyboardHandler: WindowInsetsController is null.",
                    logLevel: LogLevel.Warning,
                    additionalInfo: $"Failed to retrieve WindowInsetsController. " +
                                     $"Activity: {activity}, View ID: {view?.Id}, " +
                                     $"View Visibility: {view?.Visibility}, View Focus: {view?.HasFocus}.");
                return false;
            }

            // Asks for the IME inset type, which is the keyboard, to be shown.
            imeController.Show(WindowInsetsCompat.Type.Ime());
            // Success is judged from the insets at the moment of the call, not from the show
            // request itself.
            return IsKeyboardVisible(view);
        }

        private static bool IsKeyboardVisible(View view)
        {
            // A view with no root window insets yields null here.
            Insets? imeInsets = view.RootWindowInsets?.GetInsets(WindowInsets.Type.Ime());
            // Null insets make the lifted comparison false. For example, a bottom inset of 0 means
            // no keyboard, and 800 means it is visible.
            return imeInsets?.Bottom > 0;
        }

        private static bool IsAndroidVersionSupportingImeInsets()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.S; // Android 12 (API 31) onwards
        }
    }
}
