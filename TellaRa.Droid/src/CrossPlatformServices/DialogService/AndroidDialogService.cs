using System.Threading.Tasks;
using Android.Text;
using TellaRa.CustomViews.AulaToast;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TellaRa.Droid.CrossPlatformServices.DialogService
{
    /// <summary>
    /// The core's dialogs and toasts, shown over the activity on screen. A dialog answers true for
    /// its OK button, false for cancel or when it is closed otherwise.
    /// </summary>
    public class AndroidDialogService : ICrossPlatformDialogService
    {
        public Task<bool> Show(string title, string text, string okBtn = null, string cancelBtn = null, bool isHtmlText = false)
        {
            return Show(new ConfirmBoxTexts
            {
                Title = title,
                Description = text,
                OKBtnTxt = okBtn,
                CancelBtnTxt = cancelBtn,
                IsHtmlText = isHtmlText,
            });
        }

        public Task<bool> Show(ConfirmBoxTexts confirmBoxTexts)
        {
            var result = new TaskCompletionSource<bool>();
            // Without an activity on screen nothing is shown and the answer is false.
            var activity = MainApplication.CurrentActivity;
            if (activity == null)
            {
                result.SetResult(false);
                return result.Task;
            }

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // HTML is turned into plain text, so tags and formatting are dropped; a null
                // description becomes empty.
                var message = confirmBoxTexts.IsHtmlText
                    ? Html.FromHtml(confirmBoxTexts.Description ?? string.Empty, FromHtmlOptions.ModeLegacy)?.ToString()
                    : confirmBoxTexts.Description;
                var builder = new AlertDialog.Builder(activity)
                    .SetTitle(confirmBoxTexts.Title)
                    .SetMessage(message)
                    .SetCancelable(confirmBoxTexts.ShouldDismissOnOutsideClick)
                    .SetPositiveButton(confirmBoxTexts.OKBtnTxt ?? ConfirmBoxTexts.GenericOkBtnTitle, (s, e) => result.TrySetResult(true));
                // A cancel button is added only when it has text.
                if (!string.IsNullOrEmpty(confirmBoxTexts.CancelBtnTxt))
                {
                    builder.SetNegativeButton(confirmBoxTexts.CancelBtnTxt, (s, e) => result.TrySetResult(false));
                }

                var dialog = builder.Create();
                // DismissEvent also fires after a button tap; since only the first answer counts,
                // a tap keeps its answer and any other close gives false.
                dialog.DismissEvent += (s, e) => result.TrySetResult(false);
                dialog.Show();
            });
            return result.Task;
        }

        public void ShowToast(string title, AulaToastType toastType = AulaToastType.Success, bool allowStacking = true)
        {
            var activity = MainApplication.CurrentActivity;
            if (activity != null)
            {
                // Without an activity the toast is dropped.
                AulaToast.Show(activity, title, toastType, allowStacking);
            }
        }
    }
}
