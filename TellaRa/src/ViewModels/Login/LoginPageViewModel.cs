/*
 * Runs the login screen's flow. On appearing it checks for a stored account and PIN and either
 * sends the user to PIN entry or clears device profile data and shows the login options. When a
 * role button is pressed, it clears the profile, records the chosen role and authenticator level,
 * and requests tokens through the UI controller. It then saves the account, fetches the profile
 * and checks it against the chosen role, sensitivity level, supported modules and pending
 * onboarding before moving to onboarding, the OTP page or a step-up prompt. Three public flags
 * together decide whether login may be pressed, and a static stopwatch times the whole login.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Enums.Login;
using TellaRa.OAuth;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.AdditionalMasterData;
using CommonServiceLocator;
using IdentityModel.Client;
using System.Threading.Tasks;
using TellaRa.ViewModels.Consent;
using TellaRa.ServiceManagers;
using TellaRa.Models.Configuration;
using I18NPortable;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.ViewModels.Login
{
    public class LoginPageViewModel
    {
        /// <summary>
        /// These static fields are translated once, when the class is first used, so they keep that
        /// language afterwards; the expression-bodied properties further down translate again on
        /// every access.
        /// </summary>
        public static string EMPLOYEE_BUTTON = "EMPLOYEE".Translate();
        public static string GUARDIAN_BUTTON = "PARENT".Translate();
        public static string CHILD_BUTTON = "CHILD".Translate();
        public static string EMPLOYEE_BUTTON_ACCESS = "ACCESS_LOGIN_TEACHER".Translate();
        public static string GUARDIAN_BUTTON_ACCESS = "ACCESS_LOGIN_PARENT".Translate();
        public static string CHILD_BUTTON_ACCESS = "ACCESS_LOGIN_CHILD".Translate();

        private readonly IsAliveServiceManager _isAliveServiceManager = new IsAliveServiceManager();
        private readonly ConfigurationServiceManager _configurationServiceManager = new ConfigurationServiceManager();
        /// <summary>
        /// Set only by ViewWillAppear and read by InitLogin, so ViewWillAppear must run first;
        /// otherwise it stays false and InitLogin takes the full-login branch even when a PIN
        /// exists.
        /// </summary>
        private bool _hasPin;

        private static string OK_STRING => "CONFIRMBOX_OK_BTN".Translate().ToUpper();
        private static string ERROR_POPUP_GENERIC_DESCRIPTION => "MOBILE_GENERIC_ERROR_MESSAGE".Translate();
        private static string ERROR_POPUP_SHOWCODE => "MOBILE_ERROR_SHOW_STAFF_ERROR_CODE".Translate();
        private static string ERROR_POPUP_TITLE => "MOBILE_GENERIC_ERROR_TITLE".Translate();
        public IAuthUIController Controller;
        public bool OAuthInProgress;
        public bool OnboardingStarting;
        public bool StepupInProgress;

        /// <summary>
        /// Each of the three flags blocks login on its own; UserCanLogin checks this before any
        /// network call is made.
        /// </summary>
        public bool CanPressLogin => !OAuthInProgress && !OnboardingStarting && !StepupInProgress;
        /// <summary>
        /// Controls whether the reset button, which calls CleanEverythingOnDevice, is offered; this
        /// is only true in the Test environment.
        /// </summary>
        public bool AllowToShowResetBtn => Conf.Environment == AulaEnv.Test;
        public string ImportantInformationText { get; set; }

        /// <summary>
        /// Shared by all instances; it stays null between a StopAndLogLoginTimer call and the next
        /// StartLoginTimer call.
        /// </summary>
        private static Stopwatch _stopWatch = null;

        /// <summary>
        /// Resolved from the service locator once, at type initialization, so IDeviceInfo must be
        /// registered before this class is first used.
        /// </summary>
        private static IDeviceInfo _deviceInfo = ServiceLocator.Current.GetInstance<IDeviceInfo>();

        public LoginPageViewModel(IAuthUIController controller)
        {
            Controller = controller;
            OnboardingStarting = false; //When going back from onboarding, Onboarding should start again
            StepupInProgress = false; //When going back from stepup, Stepup should start again
        }

        ~LoginPageViewModel()
        {
        }

        /// <summary>
        /// Any platform other than iOS is reported as android; for example, the staff app on iOS
        /// yields "ios-staff" and the private app elsewhere yields "android-private".
        /// </summary>
        private static string GetCurrentPlatformAndAppType()
        {
            if (_deviceInfo.Platform == Platform.iOS)
            {
                return Conf.IsStaffApp ? "ios-staff" : "ios-private";
            }
            else
            {
                return Conf.IsStaffApp ? "android-staff" : "android-private";
            }
        }
        
        /// <summary>
        /// On any exception it only logs a warning, and ImportantInformationText keeps whatever
        /// value it had before (null if it was never set).
        /// </summary>
        public async Task GetLoginImportantInformation()
        {
            try
            {
                string importantInformationString = await _configurationServiceManager.GetLoginImportantInformation(new LoginImportantInformationRequestModel()
                {
                    Platform = GetCurrentPlatformAndAppType()
                });
                ImportantInformationText = importantInformationString;
            }
            catch (System.Exception e)
            {
                LogUtils.LogExceptionForReport(e, "In LoginPageViewModel - GetLoginImportantInformation Failed to retrieve login important information!", LogLevel.Warning);
                return;
            }
        }

        public void ViewWillAppear()
        {
            var pin = SecureStorageManager.GetPinCode();
            // A null PIN and an empty PIN both count as having no PIN.
            _hasPin = (pin ?? "") != "";
        }

        /// <summary>
        /// Only ErrorType None counts as success; every other error type is logged as a failed auth
        /// and shown to the user through OnLoginFailure.
        /// </summary>
        public void OnAuthCompleted(object sender, LoginData args)
        {
            if (args.ErrorType == ResponseErrorType.None)
            {
                AuthenticationState.LogAndResetAuth(true);

                SaveNewAccountAndFetchProfile(args);
            }
            else
            {
                AuthenticationState.LogAndResetAuth(false);

                OnLoginFailure();
            }
        }

        /// <summary>
        /// Callers such as OnAuthCompleted return before this finishes. OAuthInProgress stays true
        /// while the profile is fetched and validated, and it is cleared at the end whatever
        /// outcome FetchProfileValidateLogin reached.
        /// </summary>
        public async void SaveNewAccountAndFetchProfile(LoginData account)
        {
            LogUtils.LogMessageForReport("SaveNewAccountAndFetchProfile-1: The user was authenticated successfully");
            HttpClientManager.Instance.AuthenticationManager.SaveNewAccount(account);
            LogUtils.LogMessageForReport("SaveNewAccountAndFetchProfile-2: New account was saved");
            await FetchProfileValidateLogin();
            LogUtils.LogMessageForReport("SaveNewAccountAndFetchProfile-3: Profile was fetched and validated");
            OAuthInProgress = false;
        }

        public async Task InitLogin()
        {
            LogUtils.LogMessageForReport("InitLogin-1: Checking if the user has existing login");
            // Returns the account persisted by an earlier login, or null when there is none.
            LoginData account = HttpClientManager.Instance.AuthenticationManager.GetPersistedAccountAndCalculateExpirationTime();

            // PIN login needs both a stored account and a PIN; if either is missing, the device
            // profile is reset and a full login is required.
            if (account != null && _hasPin)
            {
                LogUtils.LogMessageForReport("InitLogin-2-1: LoginPageViewModel - account and pincode was already registered. Sending user to PinLogin.");
                Controller.EnterPincode();
            }
            else
            {
                LogUtils.LogMessageForReport("InitLogin-2-2: LoginPageViewModel - account or pincode was missing. Needs login");
                // Profile data is cleared before the login options are shown, so a new login
                // cannot reuse leftover profile state.
                await ProfileManager.Instance.ResetProfileDataOnDevice();
                SessionPromptManager.RemoteNotificationIsHandled();
                Controller.LoadLoginOptions();
                ResetUsageCounters();
            }
        }

        public void ResetUsageCounters()
        {
            SecureStorageManager.SetUsageCountMessageModule(0);
        }

        public async Task ClickedLoginButton(PortalRole role, int loginLevel)
        {
            // Cleaning first leaves ProfileManager.Profile empty, so FetchProfileValidateLogin
            // fetches the profile again for the new account.
            await CleanProfile();

            OAuthInProgress = true;
            // The role is stored before the token request because
            // CheckAndActIfWrongButtonOrAppUsed later reads it back to compare the pressed button
            // with the returned user type.
            SecureStorageManager.SetPortalRole(role);
            SecureStorageManager.SetAuthenticatorLevelDuringLogin(loginLevel);

            try
            {
                LoginData account = await HttpClientManager.Instance.AuthenticationManager.RequestRefreshTokenAsync(controller: Controller);
                // A null account also goes to OnAuthError, which reads its fields with
                // null-conditional access.
                if (account != null && account.ErrorType == ResponseErrorType.None)
                {
                    OnAuthCompleted(this, account);
                }
                else
                {
                    OnAuthError(this, account);
                }
            }
            catch (TaskCanceledException)
            {
                OAuthInProgress = false;
            }
        }

        public async Task<bool> UserCanLogin()
        {
            Controller?.ShowSpinner();

            string version = _deviceInfo.AppVersion;
            Platform platform = _deviceInfo.Platform;
            // If CanPressLogin is false, the && short-circuits and neither server call is made. A
            // null result from IsAppDeprecated counts as deprecated: with the server alive and
            // null returned, null ?? true gives true, which is negated to false, so login is
            // refused.
            var result = CanPressLogin && (await AulaIsAlive()) && !((await _configurationServiceManager.IsAppDeprecated(version, platform)) ?? true);

            Controller?.HideSpinner();
            return result;
        }

        /// <summary>
        /// Reads secure storage on each access instead of caching, so it reflects the role most
        /// recently stored by ClickedLoginButton.
        /// </summary>
        public PortalRole? LastSetPortalRole
        {
            get { return SecureStorageManager.GetPortalRole(); }
        }

        /// <summary>
        /// The GUID is shown to the user as an error code and is also passed to the auth log and
        /// the exception report, so a reported code can be matched to its log entries. Two dialogs
        /// result: the generic one from the dialog service and then the login-failed popup.
        /// </summary>
        public void OnAuthError(object sender, LoginData args)
        {
            string exceptionPrefix = Guid.NewGuid().ToString();

            var service = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            var title = ERROR_POPUP_TITLE;
            service.Show(title, $"{ERROR_POPUP_GENERIC_DESCRIPTION}\n\n{ERROR_POPUP_SHOWCODE} {exceptionPrefix}", OK_STRING);

            AuthenticationState.AddAuthLog($"Auth failed, error message: {args?.Exception?.Message} \n {args?.ErrorDescription} \n {args?.Error}");
            AuthenticationState.LogAndResetAuth(false, refId: exceptionPrefix);

            string messagePrefix = "LoginPageViewModel.OnAuthError: Authentication failed with exception. Look for traceId in INFO logs";
            object anonymousObjects = new
            {
                exceptionMessage = args?.Exception?.Message,
                exceptionCode = exceptionPrefix
            };
            LogUtils.LogExceptionForReport(args?.Exception, messagePrefix, customObject: anonymousObjects);

            OAuthInProgress = false;
            ShowLoginErrorPopup();
        }

        /// <summary>
        /// Clears OAuthInProgress before showing the popup, so login can be pressed again once it
        /// is dismissed.
        /// </summary>
        private void OnLoginFailure()
        {
            LogUtils.LogMessageForReport("LoginPageViewModel.OnLoginFailure: OnAuthCompleted returned with args.IsAuthenticated = false", LogLevel.Warning);

            OAuthInProgress = false;
            ShowLoginErrorPopup();
        }

        private void ShowLoginErrorPopup()
        {
            Controller.DisplayErrorMessage("MOBILE_LOGIN_ERROR_LOGIN_FAILED_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR".Translate(),
                "MOBILE_LOGIN_ERROR_LOGIN_FAILED_OK".Translate().ToUpper());
        }

        /// <summary>
        /// failedAction is invoked when no valid account exists, when the profile fetch fails, and
        /// when the profile or portal roles are missing afterwards. It is not invoked on the
        /// wrong-button, no-supported-modules or unexpected-level paths. The spinner is hidden
        /// before any dialog is shown.
        /// </summary>
        public async Task FetchProfileValidateLogin(System.Action failedAction = null)
        {
            LogUtils.LogMessageForReport("FetchProfileValidateLogin-1: fetching account with oauth tokens");
            Controller.ShowSpinner();

            var account = await HttpClientManager.Instance.AuthenticationManager.GetValidAccount();

            var profileManager = ProfileManager.Instance;
            if (account == null)
            {
                failedAction?.Invoke();
                Controller.HideSpinner();
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-2: Account was null, login is needed");
                return;
            }

            LogUtils.LogMessageForReport("FetchProfileValidateLogin-3: Found account");

            // Defaults to Success, so when a profile is already loaded no fetch is made and the
            // checks below run as if the fetch had succeeded.
            UpdateProfileInformationReturnCodeEnum updateProfileInformationReturnCode = UpdateProfileInformationReturnCodeEnum.Success;
            //Only check profile if done for the first time or was reset
            if (profileManager.Profile == null)
            {
                LogUtils.LogMessageForReport(
                    "FetchProfileValidateLogin-4: Profile was null, fetching profile. (access token was already valid so the profile wasn't renewed yet.)");
                updateProfileInformationReturnCode = await ProfileServiceManager.Instance
                    .UpdateAllProfileInformation(account);

                // The instance is read again after the update so the checks below use the
                // refreshed profile.
                profileManager = ProfileManager.Instance;
            }

            LogUtils.LogMessageForReport("FetchProfileValidateLogin-5: Finished fetching profile");

            Controller.HideSpinner();

            // Wrong-button and wrong-app codes are checked before the generic failure check, so
            // they get their specific message rather than the generic one.
            if (CheckAndActIfWrongButtonOrAppUsed(updateProfileInformationReturnCode))
            {
                await CleanProfile();
                OAuthInProgress = false;
                return;
            }

            if (updateProfileInformationReturnCode is not UpdateProfileInformationReturnCodeEnum.Success)
            {
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-6: Fetching profile failed with status (User must login again)" +
                                             updateProfileInformationReturnCode.ToString(), LogLevel.Warning);
                await CleanProfile();
                failedAction?.Invoke();
                OAuthInProgress = false;
                return;
            }

            // OnLoginFailure clears OAuthInProgress and shows the login-failed popup before
            // failedAction runs.
            if (profileManager.Profile == null || profileManager.PortalRoles == null)
            {
                //We are here if portal rights request failed. User must login again
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-7: Profile was null or portalRoles was null after fetching the profile (User must login again)", LogLevel.Warning);

                OnLoginFailure();
                failedAction?.Invoke();
                return;
            }

            LogUtils.LogMessageForReport("FetchProfileValidateLogin-8: So far, so good. No errors yet.");
            // A stepped-up profile is registered as level 3 and any other profile as level 2. The
            // level is saved before the module check, so it stays stored even if that check ends
            // the login.
            var levelRegisteredFromLogin = profileManager.Profile.IsSteppedUp ? 3 : 2;
            HttpClientManager.Instance.AuthenticationManager.SaveSensitivityLevel(levelRegisteredFromLogin);

            // When the user has no supported module, a dialog is shown and the profile is cleaned,
            // but failedAction is not invoked.
            if (!profileManager.HasAnySupportedModules())
            {
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-8-1: User does not have any supported modules", LogLevel.Error);
                Controller.DisplayErrorMessage("MOBILE_NO_SUPPORTED_MODULES_TITEL".Translate().ToUpper(), "MOBILE_NO_SUPPORTED_MODULES_MESSAGE".Translate(),
                    "MOBILE_NO_SUPPORTED_MODULES_OK".Translate().ToUpper());

                await CleanProfile();

                return;
            }


            LogUtils.LogMessageForReport("FetchProfileValidateLogin-10: Still no errors");

            // At level 2, guardians and employees must step up, children over 15 get a step-up
            // prompt (required or suggested, depending on pending onboarding), and other children
            // log in directly. A level-2 profile that matches none of these branches gets no
            // further action here.
            if (levelRegisteredFromLogin == 2)
            {
                if (profileManager.IsGuardian() || profileManager.IsEmployee())
                {
                    LogUtils.LogMessageForReport("FetchProfileValidateLogin-11: Logged in on level 2 as guardian or employee (The user might experience a login loop because we ask them to stepup instantly)", LogLevel.Error);
                    Controller.WarningStepupIsNeeded("MOBILE_LOGIN_STEPUP_REQUIRED_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_STEPUP_REQUIRED".Translate(), "MOBILE_LOGIN_STEPUP_REQUIRED_OK".Translate().ToUpper(), "MOBILE_LOGIN_STEPUP_REQUIRED_CANCEL".Translate());
                }
                else if (profileManager.IsOlderThan15())
                {
                    //if the date of birth => 15 years, and there are pending masterdata changes. We interupt login flow. Bring user to completing the stepup
                    LogUtils.LogMessageForReport("FetchProfileValidateLogin-12: Is child and older than 15");

                    // When this flag is already true, the extra master data and consent requests
                    // below are skipped.
                    bool anyOnboardings = OnboardingViewModel.UserIsEligibleForMasterdataOrPolicyOnboarding;

                    if (!anyOnboardings)
                    {
                        LogUtils.LogMessageForReport("FetchProfileValidateLogin-13: Has completed onboarding=true - checking consents and additional masterdata...");

                        // No master data request is made when IsChild is true; false is used
                        // instead. A null result is treated as false by GetValueOrDefault below.
                        var additionalMasterDataResult = !profileManager.IsChild() ? await new AdditionalMasterDataViewModel().LoadUnansweredAdditionalMaster() : false;
                        var consentsResult = await new ConsentServiceManager().GetConsentsForOnboarding();


                        // A consent counts as pending only if it has at least one response view
                        // model. For example, two consents that both have empty response lists
                        // give false here, and the step-up is then only suggested.
                        anyOnboardings = additionalMasterDataResult.GetValueOrDefault() || (consentsResult != null && consentsResult.Any() &&
                                                                        consentsResult.Any(x => x.ConsentResponsesViewModel.Any()));
                        LogUtils.LogMessageForReport("FetchProfileValidateLogin-14: Done checking consents and add. masterdata");
                    }

                    LogUtils.LogMessageForReport("FetchProfileValidateLogin-15: Done checking onboarding");

                    if (anyOnboardings)
                    {
                        LogUtils.LogMessageForReport("FetchProfileValidateLogin-16: Found pending onboarding - step up is required");
                        Controller.WarningStepupIsNeeded("MOBILE_LOGIN_STEPUP_REQUIRED_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_STEPUP_REQUIRED_ONBOARDING".Translate(), 
                            "MOBILE_LOGIN_STEPUP_REQUIRED_OK".Translate().ToUpper(), "MOBILE_LOGIN_STEPUP_REQUIRED_CANCEL".Translate());
                    }
                    else
                    {
                        LogUtils.LogMessageForReport("FetchProfileValidateLogin-17: No pending onboarding - suggesting step up (voluntary)");
                        Controller.WarningSuggestStepUp("MOBILE_LOGIN_STEPUP_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_STEPUP_SUGGESTED".Translate(), "MOBILE_LOGIN_STEPUP_OK".Translate().ToUpper(),
                            "MOBILE_LOGIN_STEPUP_CANCEL".Translate());
                    }
                }
                else if (profileManager.IsChild())
                {
                    LogUtils.LogMessageForReport("FetchProfileValidateLogin-18-success level 2");
                    SuccessfullLogin(account);
                }
            }
            else if (levelRegisteredFromLogin == 3)
            {
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-19-Success level 3");
                SuccessfullLogin(account);
            }
            else
            {
                LogUtils.LogMessageForReport("FetchProfileValidateLogin-20: levelRegisteredFromLogin is not 2 or 3 (Should never happen - The user has to log in again)", LogLevel.Error);
                Controller.DisplayErrorMessage("MOBILE_LOGIN_ERROR_LOGIN_FAILED_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR".Translate(),
                    "MOBILE_LOGIN_ERROR_LOGIN_FAILED_OK".Translate().ToUpper());
                await CleanProfile();
            }
        }

        /// <summary>
        /// Returns true when it has shown a dialog, and the caller then cleans the profile. The
        /// employee and OTP codes apply whatever button was pressed. Specific button-mismatch
        /// messages are checked before the general not-allowed messages: a stored Child role with
        /// WrongUserTypeLoggedInAsGuardian gets the child-button message, not the later generic
        /// one.
        /// </summary>
        private bool CheckAndActIfWrongButtonOrAppUsed(UpdateProfileInformationReturnCodeEnum profileFetchingStatusCode)
        {
            if (profileFetchingStatusCode == UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsEmployee)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-2: Wrong portal role tried to login in guardian/child app", LogLevel.Warning);
                Controller.DisplayErrorMessageWithLink("MOBILE_LOGIN_WRONG_PROFILE_ROLE_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_WRONG_PROFILE_ROLE_EMPLOYEE".Translate(),
                    "MOBILE_LOGIN_WRONG_PROFILE_ROLE_OK".Translate().ToUpper(), "MOBILE_LOGIN_WRONG_PROFILE_ROLE_CANCEL".Translate());
                return true;
            }

            if (profileFetchingStatusCode is UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsOTP)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-2: User only have OTP profiles", LogLevel.Warning);
                Controller.DisplayErrorMessageWithLink("MOBILE_LOGIN_WRONG_PROFILE_ROLE_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_WRONG_PROFILE_ROLE_OTP".Translate(),
                    "MOBILE_LOGIN_WRONG_PROFILE_ROLE_OK".Translate().ToUpper(), "MOBILE_LOGIN_WRONG_PROFILE_ROLE_CANCEL".Translate());
                return true;
            }
            
            // This is the role stored by ClickedLoginButton for the current login attempt.
            var storedPortalRole = SecureStorageManager.GetPortalRole();

            if (storedPortalRole == PortalRole.Child &&
                profileFetchingStatusCode == UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsGuardian)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-3: Logged in as guardian with child btn", LogLevel.Warning);
                Controller.DisplayErrorMessage("LOGIN_AS_GUADIAN_ON_CHILD_BTN_TITEL".Translate().ToUpper(),
                    "LOGIN_AS_GUADIAN_ON_CHILD_BTN_MESSAGE".Translate(),
                    "LOGIN_AS_GUADIAN_ON_CHILD_BTN_OK".Translate().ToUpper());
                return true;
            }

            if (storedPortalRole == PortalRole.Guardian &&
                profileFetchingStatusCode == UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsChild)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-4: Logged in as child with guardian btn", LogLevel.Warning);

                Controller.DisplayErrorMessage("LOGIN_AS_CHILD_ON_GUARDIAN_BTN_TITEL".Translate().ToUpper(),
                    "LOGIN_AS_CHILD_ON_GUARDIAN_BTN_MESSAGE".Translate(),
                    "LOGIN_AS_CHILD_ON_GUARDIAN_BTN_OK".Translate().ToUpper());
                return true;
            }

            // Reached only when the stored role is not Guardian, because that combination was
            // handled just above.
            if (profileFetchingStatusCode == UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsChild)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-5: Wrong portal role Child tried to login in Guardian app", LogLevel.Warning);
                Controller.DisplayErrorMessage("WARNING".Translate().ToUpper(),
                    "LOGIN_AS_CHILD_NOT_ALLOWED".Translate(),
                    "OK".Translate().ToUpper());
                return true;
            }

            // Reached only when the stored role is not Child, because that combination was handled
            // above.
            if (profileFetchingStatusCode == UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsGuardian)
            {
                LogUtils.LogMessageForReport("CheckAndActIfWrongButtonOrAppUsed-6: Wrong portal role Guardian tried to login in Guardian app", LogLevel.Warning);

                Controller.DisplayErrorMessage("WARNING".Translate().ToUpper(),
                    "LOGIN_AS_GUARDIAN_NOT_ALLOWED".Translate(),
                    "OK".Translate().ToUpper());
                return true;
            }

            return false;
        }

        /// <summary>
        /// A guardian who also holds the Otp portal role is sent to the OTP page; every other user
        /// goes to onboarding.
        /// </summary>
        private void SuccessfullLogin(LoginData account)
        {
            //Ensuring app wont be locked by inactivity popup after login if it just happens to be locked before the first app resume time stamp is registered
            SessionPromptManager.SetLastActive();
            
            LogUtils.LogMessageForReport("SuccessfullyLoggedIn: Login flow is completed. Initiating app onboarding");

            if (ProfileManager.Instance.PortalRoles.Contains(PortalRole.Otp) && ProfileManager.Instance.IsGuardian())
            {
                Controller.StartOTPPage();
            }
            else
            {
                Controller.StartOnboarding();
            }
        }

        /// <summary>
        /// Shows the spinner while the profile is logged out. It is used on every failure path that
        /// forces a fresh login, and before each new login attempt.
        /// </summary>
        public async Task CleanProfile()
        {
            LogUtils.LogMessageForReport("CleanProfile-1: Profile was cleaned, user has to login again.");
            Controller.ShowSpinner();
            await ProfileManager.Instance.Logout(false, true);
            Controller.HideSpinner();
        }

        /// <summary>
        /// Clears all device data, not only the profile; this is the action behind the reset button
        /// shown in the Test environment.
        /// </summary>
        public async Task CleanEverythingOnDevice()
        {
            Controller.ShowSpinner();
            await ProfileManager.Instance.ResetAllDeviceData();
            Controller.HideSpinner();

            LogUtils.LogMessageForReport("CleanEverythingOnDevice-1: Reset button clicked (Only debug): Everything was cleaned on the device.");
        }

        /// <summary>
        /// Logs the result at Warning level when the server is not alive; UserCanLogin uses the
        /// result to refuse login.
        /// </summary>
        public async Task<bool> AulaIsAlive()
        {
            var result = await _isAliveServiceManager.AulaIsAlive();

            if (result)
            {
                LogUtils.LogMessageForReport("AulaIsAlive: True");
            }
            else
            {
                LogUtils.LogMessageForReport("AulaIsAlive: False - Aula is not alive", LogLevel.Warning);
            }

            return result;
        }

        /// <summary>
        /// A new stopwatch is created only if none exists. Because StopAndLogLoginTimer sets the
        /// field to null, each start after a stop times from zero, whereas a second start without a
        /// stop in between keeps the same timer.
        /// </summary>
        public static void StartLoginTimer()
        {
            _stopWatch ??= new Stopwatch();

            _stopWatch?.Start();
        }

        /// <summary>
        /// Elapsed is a TimeSpan, so the null check only fails when no stopwatch exists; calling
        /// this without StartLoginTimer logs nothing. The field is then reset to null so the next
        /// login is timed from zero.
        /// </summary>
        public static void StopAndLogLoginTimer()
        {
            _stopWatch?.Stop();

            if (_stopWatch?.Elapsed is not null)
            {
                object anonymousObject = new
                {
                    elapsedTime = _stopWatch.Elapsed.ToString()
                };
                LogUtils.LogMessageForReport($"LoginTime: Loading time from log in button press = {_stopWatch.Elapsed}", customObject: anonymousObject);
            }

            _stopWatch = null;
        }
    }
}
