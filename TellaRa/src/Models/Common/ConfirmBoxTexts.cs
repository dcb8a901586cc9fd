using System;
using I18NPortable;

namespace TellaRa.Models.Common
{
    /// <summary>
    /// Texts of a confirm box shown by ICrossPlatformDialogService. Validations also hand one back,
    /// with ShowConfirmBox telling whether there is anything to show.
    /// </summary>
    public class ConfirmBoxTexts
    {
        public static string GenericOkBtnTitle => "CONFIRMBOX_OK_BTN".Translate();
        public static string GenericCancelBtnTitle => "CONFIRMBOX_CANCEL_BTN".Translate();
        public static string GenericYesBtnTitle => "BUTTON_YES".Translate();
        public static string GenericNoBtnTitle => "NO".Translate();
        public static string GenericWarningTitle => "WARNING_MODAL".Translate();

        public string Title { get; set; }
        public string Description { get; set; }
        public string OKBtnTxt { get; set; }
        public string CancelBtnTxt { get; set; }
        public bool IsHtmlText { get; set; }
        public bool ShowConfirmBox { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowLogo { get; set; }
        public bool ShouldDismissOnOutsideClick { get; set; } = true;
        public bool ShouldCloseWorkAsCancel { get; set; }

        /// <summary>
        /// Shows two text fields, labelled FirstTextFieldLabel and SecondTextFieldLabel; on OK the
        /// dialog hands their values, in that order, to GetTextFieldsValueHandler.
        /// </summary>
        public bool ShowTextFields { get; set; }
        public string FirstTextFieldLabel { get; set; }
        public string SecondTextFieldLabel { get; set; }
        public Action<string, string> GetTextFieldsValueHandler { get; set; }

        public ConfirmBoxTexts()
        {
        }

        public ConfirmBoxTexts(string description)
        {
            Description = description;
        }
    }
}
