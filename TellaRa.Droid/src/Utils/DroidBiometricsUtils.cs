using System;
using System.Threading.Tasks;
using Android.App;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Enums.BioAuth;
using TellaRa.Utils;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Runs the biometric prompt for a screen and hands its outcome to the screen's handlers:
    /// approved, asked to try again (the dialog's OK where another try can help), or declined.
    /// </summary>
    public static class DroidBiometricsUtils
    {
        public static async Task AuthenticateBiometrics(Activity activity, EventHandler<bool?> onApproved, EventHandler<bool?> onTryAgain, EventHandler<bool?> onDeclined)
        {
            var result = await BiometricUtils.AuthenticateBiometric();
            if (result.Key == BioAuthStatus.BIOAUTH_APPROVED)
            {
                ThreadingUtils.ExecuteOnMainThread(() => onApproved?.Invoke(activity, true));
            }
            else if (result.Value?.ShowConfirmBox == true)
            {
                // Too many tries leaves nothing to try again: its only button declines.
                var onConfirm = result.Key == BioAuthStatus.BIOAUTH_DENIED_SUPPORTED ? onDeclined : onTryAgain;
                ThreadingUtils.ExecuteOnMainThread(() => new CustomDialog(activity, result.Value, onConfirm, onDeclined).Show());
            }
            else
            {
                ThreadingUtils.ExecuteOnMainThread(() => onDeclined?.Invoke(activity, false));
            }
        }
    }
}
