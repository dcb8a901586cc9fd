/*
 * Collects the onboarding answers (data-access consent and a PIN entered twice), checks them, and
 * stores the PIN once they pass. ValidateData runs the attribute validator over this object, then
 * checks the PIN format and the repeated entry, and returns texts for a warning box. SavePinCode
 * calls ValidateData and writes the PIN to secure storage only when no box is needed.
 * GetConfirmBoxTextWhenAskingForBiometric builds the prompt that offers face or fingerprint login,
 * and the static properties supply translated page and modal texts.
 */
using System;
using TellaRa.Models.Common;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.Login;
using I18NPortable;
using Newtonsoft.Json;
using IsTrueAttribute = TellaRa.Utils.ValidationPattern.Attributes.IsTrueAttribute;

namespace TellaRa.ViewModels.Onboarding;

public class AppOnboardingViewModel : IViewModelValidation
{
    /// <summary>
    /// The IsTrue rule makes the validator fail while consent is off, so ValidateData reports a
    /// failure until the switch is turned on.
    /// </summary>
    [IsTrue(ErrorMessageKey = "MOBILE_APP_ONBOARDING_ERROR_DATA_ACCESS_NOT_ACCEPTED")]
    public bool AcceptedDataAccess { get; set; }
    private bool _defaultsSet;
    private bool _newAppDisabled;
    private bool _newEmailDisabled;
    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();
    public OnboardingNotificationsViewModel NotificationsViewModel;
    public string Pin { get; set; }
    public string ValidationPin { get; set; }

    /// <summary>
    /// The static texts translate their key on every read, so they follow the current language; the
    /// uppercase ones use the current culture's casing.
    /// </summary>
    public static string ONBOARDING_INTRODUCTION => "MOBILE_APP_ONBOARDING_INTRODUCTION".Translate();

    public static string DATA_ACCESS_TITLE => "MOBILE_APP_ONBOARDING_DATA_ACCESS_TITLE".Translate();
    public static string DATA_ACCESS_DESCRIPTION => "MOBILE_APP_ONBOARDING_DATA_ACCESS_DESCRIPTION".Translate();
    public static string DATA_ACCESS_SWITCH_TEXT => "MOBILE_APP_ONBOARDING_DATA_ACCESS_SWITCH_TEXT".Translate();
    public static string PINCODE_TITLE => "MOBILE_APP_ONBOARDING_PINCODE_TITLE".Translate();
    public static string PINCODE_DESCRIPTION => "MOBILE_APP_ONBOARDING_PINCODE_DESCRIPTION".Translate();
    public static string PINCODE_LABEL => "MOBILE_APP_ONBOARDING_PINCODE_LABEL".Translate();
    public static string PINCODE_LABEL_REENTRY => "MOBILE_APP_ONBOARDING_PINCODE_LABEL_REENTRY".Translate();

    public static string MODAL_ERROR_TITLE => "MODAL_BASIC_ERROR_TITLE".Translate().ToUpper();
    public static string MODAL_FINGERPRINT_DENIED_CONTENT => "APP_ONBOARDING_MODAL_FINGERPRINT_DENIED_CONTENT".Translate();
    public static string MODAL_DENIED_UNKNOWN_METHOD => "APP_ONBOARDING_MODAL_DENIED_CONTENT_UNKNOWN".Translate();
    public static string MODAL_FACE_DENIED_CONTENT => "APP_ONBOARDING_MODAL_FACEID_DENIED_CONTENT".Translate();
    public static string MODAL_AUTH_DENIED_TOO_MANY_TRIES => "APP_ONBOARDING_MODAL_TRIED_TOO_MANY_TIMES".Translate();
    public static string MODAL_FINGERPRINT_YES_BUTTON => "ONBAORDING_MODAL_YES_BUTTON".Translate();
    public static string MODAL_FINGERPRINT_NO_BUTTON => "ONBAORDING_MODAL_NO_BUTTON".Translate();
    public static string MODAL_WANT_FINGERPRINT_TITLE => "APP_ONBOARDING_MODAL_FINGERPRINT".Translate().ToUpper();
    public static string MODAL_WANT_FACEID_TITLE => "APP_ONBOARDING_MODAL_FACEID_TITLE".Translate().ToUpper();
    public static string MODAL_WANT_FINGERPRINT_CONTENT => "APP_ONBOARDING_MODAL_FINGERPRINT_CONTENT".Translate();
    public static string MODAL_WANT_FACEID_CONTENT => "APP_ONBOARDING_MODAL_FACEID_CONTENT".Translate();
    public static string MODAL_CONFIRM_FINGERPRINT => "APP_ONBOARDING_MODAL_CONFIRM_FINGERPRINT".Translate();
    public static string MODAL_CANCEL_BUTTON => "APP_ONBOARDING_MODAL_CANCEL_BTN".Translate().ToUpper();
    
    
    public static string PIN1_PLACEHOLDER => "MOBILE_APP_ONBOARDING_PIN1_PLACEHOLDER".Translate();
    public static string PIN2_PLACEHOLDER => "MOBILE_APP_ONBOARDING_PIN2_PLACEHOLDER".Translate();

    /// <summary>
    /// Construct the accessibility message for the data access switch button
    /// </summary>
    public string DataAccessBtnAccessibilityText
    {
        // Rebuilt on each read, so it follows the current switch state: the switch text, a space,
        // then the chosen text when AcceptedDataAccess is true, or the unchosen text otherwise.
        get
        {
            var sb = new System.Text.StringBuilder(DATA_ACCESS_SWITCH_TEXT);
            sb.Append(" ");
            sb.Append(AcceptedDataAccess
                ? "ACCESS_IS_CHOSEN_TEXT".Translate()
                : "ACCESS_IS_UNCHOSEN_TEXT".Translate());
            return sb.ToString();
        }
    }

    public AppOnboardingViewModel()
    {
        NotificationsViewModel = new OnboardingNotificationsViewModel();
    }
    
    /// <summary>
    /// This constructor skips creating NotificationsViewModel, so that field stays null.
    /// </summary>
    public AppOnboardingViewModel(bool unitTest) {}


    public async System.Threading.Tasks.Task<ConfirmBoxTexts> ValidateData()
    {
        var confirmBoxTxt = new ConfirmBoxTexts()
        {
            OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
            Title = ConfirmBoxTexts.GenericWarningTitle,
        };

        // The attribute validation runs first, but its outcome is only consulted after both PIN
        // checks pass, so PIN errors take priority over a missing consent.
        var result = await ValidatorManager.Validate(this, true, true, null);
        // A PIN is valid when it has exactly six characters that int.TryParse accepts: "012345"
        // passes, while "12345" (five characters) and "12a456" fail. A null Pin gives a null
        // length, which counts as not 6.
        var isPinCodeValid = !(Pin?.Length != 6 || !int.TryParse(Pin, out _));

        if (!isPinCodeValid)
        {
            confirmBoxTxt.ShowConfirmBox = true;
            confirmBoxTxt.Description = "MOBILE_APP_ONBOARDING_ERROR_INVALID_PIN".Translate();
            return confirmBoxTxt;
        }

        // This is an exact string comparison, so a second entry that differs in any character, or
        // is null, is reported as a mismatch.
        if (ValidationPin != Pin)
        {
            confirmBoxTxt.ShowConfirmBox = true;
            confirmBoxTxt.Description = "MOBILE_APP_ONBOARDING_ERROR_PIN_MISMATCH".Translate();
            return confirmBoxTxt;
        }

        // A failed attribute check, such as consent not given, yields a box with no title,
        // description or button text, unlike the PIN cases.
        if (!result.Success)
        {
            return new ConfirmBoxTexts { ShowConfirmBox = true };
        }
        // Callers such as SavePinCode treat ShowConfirmBox false as the signal that validation
        // succeeded.
        return new ConfirmBoxTexts { ShowConfirmBox = false};
    }

    public async System.Threading.Tasks.Task<bool> SavePinCode()
    {
        // The validation texts are discarded here, so a caller that wants to show the warning must
        // call ValidateData itself; a false result means nothing was stored.
        var validation = await ValidateData();
        if (!validation.ShowConfirmBox)
        {
            SecureStorageManager.SetPinCode(Pin);
            return true;
        }

        return false;
    }

    public async System.Threading.Tasks.Task<ConfirmBoxTexts> GetConfirmBoxTextWhenAskingForBiometric()
    {
        // When biometrics are unavailable, the type is not queried and defaults to fingerprint,
        // and the box is flagged as hidden.
        var biometricPossible = await BiometricUtils.IsBiometricAuthPossible();
        var biometricTyp = biometricPossible ? await BiometricUtils.GetBiometricAuthenticationType() : Plugin.Fingerprint.Abstractions.AuthenticationType.Fingerprint;
        // Only the Face type selects the face texts; every other type gets the fingerprint title
        // and content.
        return new ConfirmBoxTexts()
        {
            ShowConfirmBox = biometricPossible,
            Title = biometricTyp == Plugin.Fingerprint.Abstractions.AuthenticationType.Face ? MODAL_WANT_FACEID_TITLE : MODAL_WANT_FINGERPRINT_TITLE,
            Description = biometricTyp == Plugin.Fingerprint.Abstractions.AuthenticationType.Face ? MODAL_WANT_FACEID_CONTENT : MODAL_WANT_FINGERPRINT_CONTENT,
            OKBtnTxt = MODAL_FINGERPRINT_YES_BUTTON.ToUpper(),
            CancelBtnTxt = MODAL_FINGERPRINT_NO_BUTTON.ToUpper()
        };
    }
}
