/*
 * Drives the PIN login screen. It supplies translated labels, checks a typed PIN against the PIN
 * kept in secure storage, prepares biometric state and texts, and after an unlock reloads the
 * profile and decides whether login may continue. Results reach the view as ConfirmBoxTexts, where
 * ShowConfirmBox false means proceed and true carries the dialog to show. InitViewModelValues
 * fills the biometric fields and the authentication type that the biometric dialog builders read,
 * so it is meant to run before them. FetchProfile must succeed before CheckForLoginConflicts,
 * which reads the freshly loaded profile.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Enums.Login;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;
using Plugin.Fingerprint.Abstractions;
using TellaRa.ServiceManagers;
using TellaRa.Enums.BioAuth;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.ViewModels
{
    public class PinCodeViewModel
    {
        /// <summary>
        /// Static, so the label set by the latest InitViewModelValues call is shared by every
        /// instance, and it stays null until one call has run.
        /// </summary>
        public static string BioAuthBtnTxt;

        /// <summary>
        /// Expression-bodied, so each read translates again and follows the current language.
        /// </summary>
        public static string DescriptionTxt => "MOBILE_PIN_LOGIN_DESCRIPTION".Translate();
        public static string Hint6NumberTxt => "MOBILE_PIN_LOGIN_HINT_6_NUMBERS".Translate();
        public static string StartFingerprint => "MOBILE_PIN_LOGIN_FINGERAFTRYK_LINK".Translate();
        public static string LogOutBtnTxt => "PROFILE_LOG_OUT_TEXT".Translate();
        public static string LoginBtnTxt => "STEPUP_MODAL_BUTTON_STEPUP".Translate();
        public static string AccessInsertPinHint => "ACCESS_INSERT_PIN".Translate();
        public static string ConfirmFingerPrint => "APP_ONBOARDING_MODAL_CONFIRM_FINGERPRINT".Translate();
        public static string PasswordAccessibilityText => "ACCESS_PASSWORD_TEXT".Translate();

        public static string ReactivateBiometricsTitle => "MOBILE_PIN_LOGIN_REACTIVATE_AFTER_PIN_TITLE".Translate();

        public static string ReactivateBiometricsFingerprint =>
            "MOBILE_PIN_LOGIN_REACTIVATE_AFTER_PIN_FINGERPRINT".Translate();

        public static string ReactivateBiometricsFaceId => "MOBILE_PIN_LOGIN_REACTIVATE_AFTER_PIN_FACEID".Translate();
        public static string ReactivateBiometricsOK => "MOBILE_PIN_LOGIN_REACTIVATE_AFTER_PIN_OK".Translate();

        public static string DeclinedBiometricsTitle => "MOBILE_PIN_LOGIN_REACTIVATE_DECLINED_TITLE".Translate();
        public static string DeclinedBiometricsFingerprint => "MOBILE_PIN_LOGIN_REACTIVATE_DECLINED_FINGERPRINT".Translate();
        public static string DeclinedBiometricsFaceId => "MOBILE_PIN_LOGIN_REACTIVATE_DECLINED_FACEID".Translate();
        public static string DeclinedBiometricsOK => "MOBILE_PIN_LOGIN_REACTIVATE_DECLINED_OK".Translate();

        public bool SetBiometricsAfterPincode;

        public bool IsBiometricAuthPossible;
        public bool IsBioAuthSet;
        public bool ShowBiometricBtn => IsBiometricAuthPossible;
        /// <summary>
        /// Needs both the device check and the stored setting, which InitViewModelValues reads.
        /// </summary>
        public bool BiometricsAreInstalled => IsBiometricAuthPossible && IsBioAuthSet;

        /// <summary>
        /// Until InitViewModelValues runs this holds the enum's default, so any value other than
        /// Face selects the fingerprint texts below.
        /// </summary>
        private AuthenticationType type;
        private readonly IsAliveServiceManager _isAliveServiceManager = new IsAliveServiceManager();
        private readonly ConfigurationServiceManager _configurationServiceManager = new ConfigurationServiceManager();

        /// <summary>
        /// Logs at Debug each time a model for this screen is created.
        /// </summary>
        public PinCodeViewModel()
        {
            LogUtils.LogMessageForReport("PinLoginOpened", LogLevel.Debug);
        }

        public async Task<bool> AulaIsAlive()
        {
            return await _isAliveServiceManager.AulaIsAlive();
        }

        /// <summary>
        /// Reads version and platform from the registered device info service and returns the
        /// configuration service's nullable answer unchanged.
        /// </summary>
        public async Task<bool?> IsAppDeprecated()
        {
            var app_version = ServiceLocator.Current.GetInstance<IDeviceInfo>().AppVersion;
            var platform = ServiceLocator.Current.GetInstance<IDeviceInfo>().Platform;
            return await _configurationServiceManager.IsAppDeprecated(app_version, platform);
        }

        public async Task InitViewModelValues()
        {
            IsBioAuthSet = BiometricUtils.IsBioAuthSet();
            IsBiometricAuthPossible = await BiometricUtils.IsBiometricAuthPossible();

            // The device is asked for its authentication type only when biometrics are possible;
            // otherwise None is used. Any type other than Face gets the fingerprint link text.
            type = ShowBiometricBtn ? await BiometricUtils.GetBiometricAuthenticationType() : AuthenticationType.None;
            BioAuthBtnTxt = type == AuthenticationType.Face
                ? "MOBILE_PIN_LOGIN_FACEID_LINK".Translate()
                : "MOBILE_PIN_LOGIN_FINGERAFTRYK_LINK".Translate();
        }

        /// <summary>
        /// Returns the same wrong-PIN texts in every case; only ShowConfirmBox varies. It is true
        /// when the typed PIN differs from the stored one, for example stored 123456 and typed
        /// 123465.
        /// </summary>
        public ConfirmBoxTexts ValidatePin(string enteredPin)
        {
            // A null stored PIN never equals a non-null entry, so that case also shows the box.
            var pinSavedInAppSecureStorage = SecureStorageManager.GetPinCode();
            var showConfirmBox = pinSavedInAppSecureStorage != enteredPin;

            return new ConfirmBoxTexts()
            {
                OKBtnTxt = "MOBILE_PIN_LOGIN_WRONG_PIN_OK_BTN".Translate(),
                Title = "MOBILE_PIN_LOGIN_WRONG_PIN_TITLE".Translate(),
                ShowConfirmBox = showConfirmBox,
                Description = "MOBILE_PIN_LOGIN_WRONG_PIN_DESCRIPTION".Translate()
            };
        }

        /// <summary>
        /// Always asks to show the box; the description follows the type chosen in
        /// InitViewModelValues.
        /// </summary>
        public ConfirmBoxTexts ReactivateBiometricsInfo()
        {
            return new ConfirmBoxTexts()
            {
                OKBtnTxt = ReactivateBiometricsOK,
                Title = ReactivateBiometricsTitle,
                ShowConfirmBox = true,
                Description = type == AuthenticationType.Face ? ReactivateBiometricsFaceId : ReactivateBiometricsFingerprint
            };
        }

        /// <summary>
        /// Same shape as ReactivateBiometricsInfo, but with the declined texts.
        /// </summary>
        public ConfirmBoxTexts AllowBiometricsInSettingsWarning()
        {
            return new ConfirmBoxTexts()
            {
                OKBtnTxt = DeclinedBiometricsOK,
                Title = DeclinedBiometricsTitle,
                ShowConfirmBox = true,
                Description = type == AuthenticationType.Face ? DeclinedBiometricsFaceId : DeclinedBiometricsFingerprint
            };
        }
        /// <summary>
        /// Passes through the status and dialog texts produced by the biometric prompt.
        /// </summary>
        public async Task<KeyValuePair<BioAuthStatus, ConfirmBoxTexts>> CheckForBiometric()
        {
            return await BiometricUtils.AuthenticateBiometric();
        }

        /// <summary>
        /// Returns null when the profile update fails or leaves Profile or PortalRoles unset, so
        /// callers can tell a failed reload from a conflict dialog; on success the conflict check
        /// decides.
        /// </summary>
        public async Task<ConfirmBoxTexts> FetchProfile()
        {
            var fetchProfileResult = await ProfileServiceManager.Instance.UpdateAllProfileInformation();
            LogUtils.LogMessageForReport("FetchProfile-1: UpdateAllProfileInformation completed");
            if (ProfileManager.Instance.Profile == null || ProfileManager.Instance.PortalRoles == null ||
                fetchProfileResult != UpdateProfileInformationReturnCodeEnum.Success)
            {
                LogUtils.LogMessageForReport($"PinCodeViewModel.FetchProfile: Update profile failed ({fetchProfileResult.ToString()})", LogLevel.Warning);
                return null;
            }
            LogUtils.LogMessageForReport("FetchProfile-2: FetchProfile was successful");
            return await CheckForLoginConflicts();
        }

        public void AbortBioAuth()
        {
            BiometricUtils.AbortFingerprint();
        }
        
        /// <summary>
        /// Checks in order: portal role, then supported modules, then login level. Level 3 passes;
        /// level 2 passes only for children, and children older than 15 are stopped when any
        /// onboarding or consent is pending.
        /// </summary>
        private async Task<ConfirmBoxTexts> CheckForLoginConflicts()
        {
            // The login level comes from the step-up flag: stepped up means 3, otherwise 2, so
            // only the two level branches below can be taken.
            int levelRegisteredFromLogin = ProfileManager.Instance.Profile.IsSteppedUp ? 3 : 2;
            LogUtils.LogMessageForReport($"CheckForLoginConflicts-1: levelRegisteredFromLogin={levelRegisteredFromLogin}");

            // ValidatePortalRole may also store a missing portal role as a side effect.
            if (!ValidatePortalRole())
            {
                LogUtils.LogMessageForReport($"PinCodeViewModel.CheckForLoginConflicts: ValidateMigrationPortalRole failed", LogLevel.Warning);
                return new ConfirmBoxTexts()
                {
                    Title = "LOGIN_PIN_GENERIC_ERROR_TITEL".Translate().ToUpper(),
                    Description = "LOGIN_PIN_GENERIC_ERROR_MESSAGE".Translate(),
                    OKBtnTxt = "LOGIN_PIN_GENERIC_ERROR_OK".Translate().ToUpper(),
                    ShowConfirmBox = true
                };
            }
            LogUtils.LogMessageForReport("CheckForLoginConflicts-3: Portal role was validated");

            // Runs before the level check, so a user with no supported modules gets this message
            // even at level 3.
            if (!ProfileManager.Instance.HasAnySupportedModules())
            {
                LogUtils.LogMessageForReport("PinCodeViewModel.CheckForLoginConflicts: User has no supported modules", LogLevel.Error);
                return new ConfirmBoxTexts()
                {
                    Title = "MOBILE_NO_SUPPORTED_MODULES_TITEL".Translate().ToUpper(),
                    Description = "MOBILE_NO_SUPPORTED_MODULES_MESSAGE".Translate(),
                    OKBtnTxt = "MOBILE_NO_SUPPORTED_MODULES_OK".Translate().ToUpper(),
                    ShowConfirmBox = true
                };
            }
            
            LogUtils.LogMessageForReport($"CheckForLoginConflicts-4. No errors yet.");

            if (levelRegisteredFromLogin == 2)
            {
                // At level 2 a non-child gets the generic error dialog.
                if (!ProfileManager.Instance.IsChild())
                {
                    LogUtils.LogMessageForReport($"CheckForLoginConflicts-4-0: The user somehow logged in as guardian/employee on level 2. They are forced to log out.", LogLevel.Error);
                    return new ConfirmBoxTexts()
                    {
                        Title = "LOGIN_PIN_GENERIC_ERROR_TITEL".Translate().ToUpper(),
                        Description = "LOGIN_PIN_GENERIC_ERROR_MESSAGE".Translate(),
                        OKBtnTxt = "LOGIN_PIN_GENERIC_ERROR_OK".Translate().ToUpper(),
                        ShowConfirmBox = true
                    };
                }
                // child
                if (ProfileManager.Instance.IsOlderThan15())
                {
                    // Pending onboarding is first read from the onboarding model; the consent
                    // service is called only when that reports nothing pending.
                    LogUtils.LogMessageForReport($"CheckForLoginConflicts-4-1: Level is 2 and age is older than 15");
                    var hasPendingOnboarding = OnboardingViewModel.UserIsEligibleForMasterdataOrPolicyOnboarding;
                    if (!hasPendingOnboarding)
                    {
                        LogUtils.LogMessageForReport($"CheckForLoginConflicts-4-3: Checking for additional masterdata and consents");
                        var consentViewModels = await new ConsentServiceManager().GetConsentsForOnboarding();
                        // A null result, or consents whose ConsentResponsesViewModel lists are all
                        // empty, count as nothing pending.
                        hasPendingOnboarding = consentViewModels != null && consentViewModels.Any(x => x.ConsentResponsesViewModel.Any());
                    }
                    LogUtils.LogMessageForReport($"CheckForLoginConflicts-5: Pending onboarding={hasPendingOnboarding}");
                    if (hasPendingOnboarding)
                    {
                        LogUtils.LogMessageForReport($"CheckForLoginConflicts-5-1: Has pending onboarding - Step up is required");
                        return new ConfirmBoxTexts()
                        {
                            Title = "MOBILE_LOGIN_STEPUP_REQUIRED_TITLE".Translate().ToUpper(),
                            Description = "MOBILE_LOGIN_STEPUP_REQUIRED_ONBOARDING".Translate(),
                            OKBtnTxt = "MOBILE_LOGIN_STEPUP_REQUIRED_OK".Translate().ToUpper(),
                            ShowConfirmBox = true
                        };
                    }
                }

                //Child is okay, but if it's a guardian then the user needs to log out
                LogUtils.LogMessageForReport($"CheckForLoginConflicts-6: No pending onboarding as child");
                // Children not older than 15, and older children with nothing pending, reach here
                // and pass with no dialog.
                if (ProfileManager.Instance.IsChild())
                {
                    LogUtils.LogMessageForReport($"CheckForLoginConflicts-6-1: Level 2 is okay because user is a child and there is no onboarding");
                    return new ConfirmBoxTexts()
                    {
                        ShowConfirmBox = false,
                    };
                }
            }
            else if (levelRegisteredFromLogin == 3)
            {
                // Stepped-up logins pass without further checks once the portal role and modules
                // are valid.
                LogUtils.LogMessageForReport($"CheckForLoginConflicts-6-2: Logged in as level 3");
                //Fine
                return new ConfirmBoxTexts()
                {
                    ShowConfirmBox = false,
                };
            }
            // Reached only when no branch above returned; shows the login-failed dialog.
            LogUtils.LogMessageForReport("PinCodeViewModel.CheckForLoginConflicts: EOM - This should not be possible (User cannot log in)", LogLevel.Error);
            //Fallback: This should not be possible
            return new ConfirmBoxTexts()
            {
                Title = "MOBILE_LOGIN_ERROR_LOGIN_FAILED_TITLE".Translate().ToUpper(),
                Description = "MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR".Translate(),
                OKBtnTxt = "MOBILE_LOGIN_ERROR_LOGIN_FAILED_OK".Translate().ToUpper(),
                ShowConfirmBox = true
            };
        }

        /// <summary>
        /// Compares the current profile's guardian and child flags with the portal role saved in
        /// secure storage, and fails when they contradict.
        /// </summary>
        public bool ValidatePortalRole()
        {
            var p = ProfileManager.Instance;
            bool isGuardian = p.IsGuardian();
            bool isChild = p.IsChild();

            PortalRole? migrationPortalRole = SecureStorageManager.GetPortalRole();
            // When no role is saved, one is stored from the child flag, but the local variable
            // stays null, so both checks below fail to match and the method returns true for this
            // call.
            if (!migrationPortalRole.HasValue)
            {
                string childOrGuardian = isChild ? "child" : "guardian";
                LogUtils.LogMessageForReport($"PinCodeViewModel.ValidatePortalRole: Portal role is not saved. If a user is both Guardian and Child, then this will mess their profile up. But it will already be messed up, so saving it now won't make it any worse. Saving portal role: {childOrGuardian}", LogLevel.Warning);
                // The child flag decides, so a profile without it is stored as Guardian even when
                // it is not a guardian either.
                SecureStorageManager.SetPortalRole(isChild ? PortalRole.Child : PortalRole.Guardian);
            }

            // A profile that is both guardian and child fails against either saved role.
            if (isGuardian && migrationPortalRole == PortalRole.Child)
            {
                LogUtils.LogMessageForReport($"PinCodeViewModel.ValidatePortalRole: Is guardian but was somehow logged in via the Child button", LogLevel.Error);
                return false;
            }
            if (isChild && migrationPortalRole == PortalRole.Guardian)
            {
                LogUtils.LogMessageForReport($"PinCodeViewModel.ValidatePortalRole: Is child but was somehow logged in via the Guardian button", LogLevel.Error);
                return false;
            }
            LogUtils.LogMessageForReport($"ValidatePortalRole-1: Validated PortalRole successfully");
            return true;
        }

        /// <summary>
        /// Unlike the other builders, this dialog also sets a cancel button text.
        /// </summary>
        public ConfirmBoxTexts ErrorWhenTokenIsFailing()
        {
            return new ConfirmBoxTexts
            {
                Title = "MOBILE_GENERIC_ERROR_TITLE".Translate(),
                Description = "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT".Translate(),
                OKBtnTxt = "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT_OK".Translate(),
                CancelBtnTxt = "CONFIRMBOX_CANCEL_BTN".Translate(),
                ShowConfirmBox = true
            };
        }
    }
}
