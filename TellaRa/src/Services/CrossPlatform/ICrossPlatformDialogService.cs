/*
 * Shows platform dialogs and toast messages from shared code. Dialogs are awaited for a bool
 * result, while toasts return at once and take a type and a stacking option.
 */
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaToast;
using TellaRa.Models.Common;

namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformDialogService
    {
        Task<bool> Show(string title, string text, string okBtn = null, string cancelBtn = null,
            bool isHtmlText = false);

        void ShowToast(string title, AulaToastType toastType = AulaToastType.Success, bool allowStacking = true);
        Task<bool> Show(ConfirmBoxTexts confirmBoxTexts);
    }
}
