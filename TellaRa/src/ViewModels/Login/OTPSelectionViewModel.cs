/*
 * Holds the localized texts for the choice between the Otp and guardian login, plus the confirm
 * box shown when that onboarding step is aborted.
 */
using I18NPortable;
using TellaRa.Models.Common;
using TellaRa.Utils;

namespace TellaRa.ViewModels.Login {
    public class OTPSelectionViewModel {
        public static string ABORT_OTP_TEXT => "OTP_CANCEL_TEXT".Translate();
        public static string OTP_DISABLED_TEXT => "OTP_DISABLED_TEXT".Translate();
        public static string OTP_BUTTON_TITLE => "OTP".Translate();
        public static string GUARDIAN_BUTTON_TITLE => "PARENT".Translate();
        public static string ACCESS_BACK_BTN => "PREVIOUS_STEP".Translate();

        public OTPSelectionViewModel() { }

        /// <summary>
        /// Builds a new warning box with both OK and Cancel, using the abort text, and flags it to
        /// be shown.
        /// </summary>
        public ConfirmBoxTexts AbortOnboardingConfirmBox() {
            return new ConfirmBoxTexts {
                OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                Title = ConfirmBoxTexts.GenericWarningTitle,
                Description = ABORT_OTP_TEXT,
                ShowConfirmBox = true
            };
        }
    }
}
