/*
 * Wraps the fingerprint plugin to check whether biometric unlock is available, find its type and
 * run a prompt. Each outcome becomes a BioAuthStatus paired with the texts for a confirm box.
 * AuthenticateBiometric and AbortFingerprint share the static token source and abort flag. An
 * abort only has an effect while a prompt is awaiting, and the flag lets the caller tell a forced
 * stop apart from the plugin's own result. A successful prompt records in secure storage that
 * biometrics are set, and IsBioAuthSet and UnsetFingerprint read and clear that record.
 */
namespace TellaRa.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Plugin.Fingerprint;
    using Plugin.Fingerprint.Abstractions;
    using TellaRa.Models.Common;
    using ViewModels.Onboarding;
    using ServiceManagers;
    using Services.Singleton;
    using Enums;
    using Enums.BioAuth;

    public static class BiometricUtils
    {
        /// <summary>
        /// Non-null only while a prompt started by AuthenticateBiometric is running;
        /// AbortFingerprint uses it to cancel that prompt.
        /// </summary>
        private static CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set by AbortFingerprint and reset by each AuthenticateBiometric path once the prompt
        /// ends.
        /// </summary>
        private static bool _isAborted = false;

        /// <summary> Determine whether BioAuth can be used </summary>
        public static async Task<bool> IsBiometricAuthPossible()
        {
            try
            {
                return await CrossFingerprint.Current.IsAvailableAsync(false);
            }
            catch (Exception exception)
            {
                // Any exception from the plugin is logged and reported as not available.
                exception.LogExceptionForReport("Caught in BiometricUtils.IsBiometricAuthPossible");
            }

            return false;
        }

        /// <summary> Determine biometric authentication type </summary>
        public static async Task<AuthenticationType> GetBiometricAuthenticationType()
        {
            try
            {
                return await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            }
            catch (Exception exception)
            {
                exception.LogExceptionForReport("Caught in BiometricUtils.GetBiometricAuthenticationType");
            }

            return AuthenticationType.None;
        }

        /// <summary> Use BioAuth to unlock the app </summary>
        public static async Task<KeyValuePair<BioAuthStatus, ConfirmBoxTexts>> AuthenticateBiometric()
        {
            var authType = await GetBiometricAuthenticationType();
            FingerprintAuthenticationResult authResult = null;
            
            // A type of None, including the fallback after an exception, returns the
            // unknown-method dialog before availability is checked.
            if (authType == AuthenticationType.None)
            {
                return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_PROBLEM, new ConfirmBoxTexts
                {
                    ShowConfirmBox = true,
                    Title = AppOnboardingViewModel.MODAL_ERROR_TITLE,
                    Description = AppOnboardingViewModel.MODAL_DENIED_UNKNOWN_METHOD,
                    OKBtnTxt = AppOnboardingViewModel.MODAL_FINGERPRINT_YES_BUTTON,
                    CancelBtnTxt = AppOnboardingViewModel.MODAL_FINGERPRINT_NO_BUTTON
                });
            }
            
            if (await IsBiometricAuthPossible())
            {
                // A new source is created for each attempt, so an abort only reaches the prompt
                // now being shown.
                _cancellationTokenSource = new CancellationTokenSource();
                _isAborted = false;

                try
                {
                    authResult = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(AppOnboardingViewModel.MODAL_CONFIRM_FINGERPRINT, "AULA"), _cancellationTokenSource.Token);
                }
                catch (Exception exception)
                {
                    exception.LogExceptionForReport("Caught in BiometricUtils.AuthenticateBiometric");
                    
                    // State is cleared on failure so that a later AbortFingerprint call does
                    // nothing.
                    _cancellationTokenSource = null;
                    _isAborted = false;
                    
                    return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_PROBLEM, new ConfirmBoxTexts
                    {
                        ShowConfirmBox = false
                    });
                }

                // Determine if we canceled it manually
                if (_isAborted)
                {
                    _cancellationTokenSource = null;
                    _isAborted = false;
                    
                    return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_PROBLEM, new ConfirmBoxTexts
                    {
                        ShowConfirmBox = false
                    });
                }

                // Every path after the prompt returns clears the shared state before the result is
                // used.
                _cancellationTokenSource = null;
                _isAborted = false;

                if (authResult.Authenticated)
                {
                    // A successful prompt records biometrics as set and marks the session active.
                    SecureStorageManager.SaveBiometricsIsSet(true);
                    SessionPromptManager.SetLastActive();

                    return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_APPROVED, new ConfirmBoxTexts
                    {
                        ShowConfirmBox = false
                    });
                }

                // A cancel reported by the plugin returns a problem status without a dialog.
                if (authResult.Status == FingerprintAuthenticationResultStatus.Canceled)
                {
                    return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_PROBLEM, new ConfirmBoxTexts
                    {
                        ShowConfirmBox = false
                    });
                }
            }
            else
            {
                // Biometrics are of a known type but not available right now. The dialog offers
                // only an OK button, with the too-many-tries text.
                return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_DENIED_SUPPORTED, new ConfirmBoxTexts
                {
                    ShowConfirmBox = true,
                    Title = AppOnboardingViewModel.MODAL_ERROR_TITLE,
                    Description = AppOnboardingViewModel.MODAL_AUTH_DENIED_TOO_MANY_TRIES,
                    OKBtnTxt = AppOnboardingViewModel.MODAL_FINGERPRINT_YES_BUTTON
                });
            }
             
            // Any other non-authenticated status ends here. The denial text follows the type found
            // at the start: face text for Face, fingerprint text otherwise.
            var content = authType == AuthenticationType.Face
                ? AppOnboardingViewModel.MODAL_FACE_DENIED_CONTENT
                : AppOnboardingViewModel.MODAL_FINGERPRINT_DENIED_CONTENT;
                
            return new KeyValuePair<BioAuthStatus, ConfirmBoxTexts>(BioAuthStatus.BIOAUTH_DENIED, new ConfirmBoxTexts
            {
                ShowConfirmBox = true,
                Title = AppOnboardingViewModel.MODAL_ERROR_TITLE,
                Description = content,
                OKBtnTxt = AppOnboardingViewModel.MODAL_FINGERPRINT_YES_BUTTON,
                CancelBtnTxt = AppOnboardingViewModel.MODAL_FINGERPRINT_NO_BUTTON
            });
        }

        /// <summary> Determine whether BioAuth has been set/approved/accepted </summary>
        public static bool IsBioAuthSet()
        {
            return SecureStorageManager.IsBiometricsSet();
        }

        /// <summary> Unset the value stating that BioAuth has been set </summary>
        public static void UnsetFingerprint()
        {
            // IsBioAuthSet reports false after this until a later AuthenticateBiometric succeeds.
            SecureStorageManager.SaveBiometricsIsSet(false);
        }

        //This will forcefully stop BioAuth from unlocking app
        public static void AbortFingerprint()
        {
            // The flag is set before cancelling, so AuthenticateBiometric sees it once its awaited
            // call returns. It then returns a silent problem status instead of reading the plugin
            // result. With no prompt running this does nothing.
            if (_cancellationTokenSource != null)
            {
                _isAborted = true;
                _cancellationTokenSource.Cancel();   
            }
        }
    }
}
