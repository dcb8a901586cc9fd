/*
 * Runs work on the Android main thread through one Handler bound to the main looper, created on
 * first use. AndroidUIThreadService exposes the same posting to shared code through
 * ICrossPlatformUIThreadService.
 */
using System;
using Android.App;
using Android.OS;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.Droid.Utils;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.Utils
{
    public class AndroidUIThreadService : ICrossPlatformUIThreadService
    {
        public void ExecuteOnMainThread(Action action)
        {
            ThreadingUtils.ExecuteOnMainThread(action);
        }
    }

    public static class ThreadingUtils
    {
        private static Handler _uiHandler;
        public static Handler UiHandler => _uiHandler ??= new Handler(Looper.MainLooper);

        public static void ExecuteOnMainThread(Action action)
        {
            // Post always queues the action, so even a call made from the main thread runs it
            // later rather than inline.
            UiHandler.Post(action);      
        }

        public static void ExecuteOnMainThread(Activity activity, Action action, string message = null)
        {
            UiHandler.Post(() =>
            {
                if (activity == null)
                {
                    return;
                }

                // Exceptions thrown by the action are logged as Critical under the given message,
                // or a default tag when none is given, instead of leaving the posted callback.
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "ThreadingUtils-ExecuteOnMainThread";
                    }
                    LogUtils.LogExceptionForReport(exception, message, LogLevel.Critical);
                }
            });
        }
    }
}
