using System;
using System.Threading.Tasks;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Confirm dialogs shared by several screens.
    /// </summary>
    public static class DialogUtils
    {
        /// <summary>
        /// Asks before a file is taken from a cloud drive; the action runs only on OK.
        /// </summary>
        public static async Task ConfirmCloudAction(Action action)
        {
            bool confirmed = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                "ONE_DRIVE".Translate(), "ATTACH_FROM_ONE_DRIVE".Translate(),
                ConfirmBoxTexts.GenericOkBtnTitle, ConfirmBoxTexts.GenericCancelBtnTitle);
            if (confirmed)
            {
                action?.Invoke();
            }
        }
    }
}
