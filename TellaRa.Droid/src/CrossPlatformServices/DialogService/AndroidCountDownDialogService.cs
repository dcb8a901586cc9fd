using System;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;
using I18NPortable;
using TellaRa.Droid.Utils;
using TellaRa.Services.CrossPlatform;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TellaRa.Droid.CrossPlatformServices.DialogService
{
    /// <summary>
    /// The prompt before the session runs out: its text counts down the time left each second. It
    /// answers true when the user stays signed in, false when the time runs out or it is dismissed.
    /// </summary>
    public class AndroidCountDownDialogService : ICrossPlatformDynamicTextDialogService
    {
        private AlertDialog _dialog;
        private Timer _timer;
        private TaskCompletionSource<bool> _result;

        public Task<bool> ShowWithCountDown(TimeSpan timeLeft)
        {
            // An earlier prompt is closed first and answers false, so only one prompt is open at a
            // time.
            DismissPrompt();
            // Callbacks capture this local, so a later prompt's task is never completed by this
            // one.
            var result = _result = new TaskCompletionSource<bool>();
            var activity = MainApplication.CurrentActivity;
            if (activity == null)
            {
                result.SetResult(false);
                return result.Task;
            }

            // The countdown is measured against a fixed end time, so missed or late ticks do not
            // stretch it.
            var endTime = DateTime.Now + timeLeft;
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _dialog = new AlertDialog.Builder(activity)
                    .SetMessage(CountDownText(timeLeft))
                    .SetCancelable(false)
                    .SetPositiveButton("CONFIRMBOX_OK_BTN".Translate(), (s, e) => Close(result, true))
                    .Create();
                _dialog.Show();
            });

            // Elapsed runs on a thread pool thread, which is why the dialog is only touched
            // through the main thread.
            _timer = new Timer(1000);
            _timer.Elapsed += (s, e) =>
            {
                var left = endTime - DateTime.Now;
                if (left <= TimeSpan.Zero)
                {
                    Close(result, false);
                    return;
                }
                ThreadingUtils.ExecuteOnMainThread(() => _dialog?.SetMessage(CountDownText(left)));
            };
            _timer.Start();
            return result.Task;
        }

        public void DismissPrompt()
        {
            if (_result != null)
            {
                Close(_result, false);
            }
        }

        /// <summary>
        /// 125 seconds shows "02:05"; minutes are not wrapped at an hour, so 61 minutes shows
        /// "61:00".
        /// </summary>
        private static string CountDownText(TimeSpan left) => $"{(int)left.TotalMinutes:00}:{left.Seconds:00}";

        /// <summary>
        /// The button, the timer and DismissPrompt can all close the prompt; TrySetResult keeps the
        /// first answer only.
        /// </summary>
        private void Close(TaskCompletionSource<bool> result, bool stayLoggedIn)
        {
            _timer?.Stop();
            _timer = null;
            // The dialog is taken before clearing the field, so the dismiss posted to the main
            // thread still has it.
            var dialog = _dialog;
            _dialog = null;
            ThreadingUtils.ExecuteOnMainThread(() => dialog?.Dismiss());
            result.TrySetResult(stayLoggedIn);
        }
    }
}
