/*
 * Decides which onboarding pages a signed-in user must go through and collects them into a shared
 * step list. LoadOnboarding starts four independent checks at once. Each check may load data into
 * its own child view model and append a step to OnboardingSteps.Steps, and each returns true only
 * to signal an error. When all have finished, any error yields null; otherwise the steps are
 * sorted and the result says whether any exist. The login path first queues the app onboarding
 * step and fetches notification settings, and that step later tells OnBoardingCompleted which path
 * was taken.
 */
using TellaRa.Enums;
using TellaRa.Enums.Onboarding;
using TellaRa.Models.Common;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.Consent;
using TellaRa.ViewModels.MasterData;
using I18NPortable;

namespace TellaRa.ViewModels.Onboarding;

public class OnboardingViewModel
{
    // Onboarding view models
    public OnboardingStepsViewModel OnboardingSteps;
    /// <summary>
    /// These child view models, like OnboardingSteps, are created once in the constructor and
    /// filled by the step checks, so the pages show the same data the checks fetched.
    /// </summary>
    public MasterDataViewModel MasterDataVM;
    public AdditionalMasterDataViewModel AdditionalMasterDataVM;
    public ConsentViewModel ConsentVM;
    public PolicyViewModel PolicyVM;
    public AppOnboardingViewModel AppOnboardingViewModel;
    
    /// <summary>
    /// Expression-bodied, so the warning is translated on each access and follows the current
    /// language.
    /// </summary>
    private static string ABORT_ONBOARDING_TEXT
        => "ABORT_ONBOARDING_WARNING".Translate();

    /// <summary>
    /// Public gate over the two rules below: true if either master data onboarding or policy
    /// onboarding applies.
    /// </summary>
    public static bool UserIsEligibleForMasterdataOrPolicyOnboarding =>
        UserIsEligibleForMasterDataOnboarding || UserIsEligibleForPolicyOnboarding;

    /// <summary>
    /// Master data onboarding applies only when a new institution awaits it and the profile allows
    /// editing contact info.
    /// </summary>
    private static bool UserIsEligibleForMasterDataOnboarding =>
        ProfileManager.Instance.HasNewInstitutionForMasterDataOnboarding &&
        ProfileManager.Instance.IsContactInfoEditable;

    /// <summary>
    /// Policy onboarding applies when the latest policy is unaccepted or a new institution arrived,
    /// but a child must also be 18 or older; for example, a child of 15 with an unaccepted policy
    /// is not eligible.
    /// </summary>
    private static bool UserIsEligibleForPolicyOnboarding =>
        (!ProfileManager.Instance.IsLatestDataPolicyAccepted ||
         ProfileManager.Instance.HasNewInstitutionForMasterDataOnboarding) &&
        (!ProfileManager.Instance.IsChild() || ProfileManager.Instance.Is18OrOlder());

    public bool HasNewInstitution => ProfileManager.Instance.HasNewInstitutionForMasterDataOnboarding;

    private readonly OnboardingServiceManager _onboardingServiceManager;

    /// <summary>
    /// The service manager is optional so a caller can pass its own; otherwise a default one is
    /// created. PolicyVM gets nulls and so builds its own default service managers.
    /// </summary>
    public OnboardingViewModel(OnboardingServiceManager onboardingServiceManager = null)
    {
        ConsentVM = new ConsentViewModel();
        MasterDataVM = new MasterDataViewModel();
        AdditionalMasterDataVM = new AdditionalMasterDataViewModel();
        OnboardingSteps = new OnboardingStepsViewModel();
        PolicyVM = new(null, null);
        AppOnboardingViewModel = new();

        _onboardingServiceManager = onboardingServiceManager ?? new OnboardingServiceManager();
    }

    /// <summary>
    /// Used after a full login. It queues the app onboarding step before the other checks run, so
    /// that step is part of the sorted result.
    /// </summary>
    public async Task<bool?> LoadOnboardingFromLogin()
    {
        OnboardingSteps.Steps.Add(OnboardingStep.AppOnboarding);
        await AppOnboardingViewModel.NotificationsViewModel.FetchNotificationSettings();
        return await LoadOnboarding();
    }

    /// <summary>
    /// Returns null when any check failed, false when no step is needed, and true when at least one
    /// page must be shown.
    /// </summary>
    public async Task<bool?> LoadOnboarding()
    {
        var user = ProfileManager.Instance;
        // When the user is a child and IsAboveConsentAgeInOneInstitution is false, no checks run;
        // the result only reflects steps already queued, such as the app onboarding step from
        // login.
        if (!user.IsAboveConsentAgeInOneInstitution && user.IsChild())
        {
            return OnboardingSteps?.Steps.Any() ?? default;
        }

        // Start async calls
        var isErrorWhenAddingPolicyAtAndMasterDataPage = IsErrorWhenAddingPolicyAndMasterDataPage(user);
        var isErrorWhenAddingConsentPage = IsErrorWhenAddingConsentPage(user);
        var isErrorWhenAddingAdditionalMasterDataPage = IsErrorWhenAddingAdditionalMasterDataPage(user);
        // The notification check is synchronous and is wrapped in a completed task so it can join
        // Task.WhenAll with the others.
        var isErrorWhenAddingEditNotificationSettingsPage = IsErrorWhenAddingEditNotificationSettingsPage();
        
        // Wait for all async calls to complete
        var errors = await Task.WhenAll(
            isErrorWhenAddingPolicyAtAndMasterDataPage,
            isErrorWhenAddingConsentPage,
            isErrorWhenAddingAdditionalMasterDataPage,
            isErrorWhenAddingEditNotificationSettingsPage);

        // Each task returns true on error, so a single failure discards the partly built list by
        // returning null.
        if (errors.Any(result => result)) return default;

        // The checks finish in any order, so their appends land in any order; sorting gives the
        // pages a fixed sequence.
        OnboardingSteps?.Steps.Sort();
        return OnboardingSteps?.Steps.Any() ?? default;
    }

    /// <summary>
    /// Queues the notification settings step under the same rule as master data onboarding; an
    /// exception while adding counts as an error.
    /// </summary>
    private Task<bool> IsErrorWhenAddingEditNotificationSettingsPage()
    {
        try
        {
            if (UserIsEligibleForMasterDataOnboarding)
            {
                OnboardingSteps.Steps.Add(OnboardingStep.NotificationSettings);
            }
        }
        catch (Exception e)
        {
            return Task.FromResult(true);
        }

        return Task.FromResult(false);
    }

    /// <summary>
    /// Returns true only when both the policy step and the master data step are judged broken. A
    /// flag is set when its loading failed, or when its step is absent although expected: the
    /// policy step for a user 18 or older, the master data step for a user with a new institution.
    /// For example, an adult with a new institution whose contact info isn't editable gets no
    /// master data step (flag true). If the policy loads, that user does get the policy step (flag
    /// false), so there is no error.
    /// </summary>
    public async Task<bool> IsErrorWhenAddingPolicyAndMasterDataPage(ProfileManager user)
    {
        var isErrorWithPolicyAcceptanceStep = false;
        var isErrorWithMasterDataStep = false;
        try
        {
            if (UserIsEligibleForPolicyOnboarding)
            {
                isErrorWithPolicyAcceptanceStep = await AddPolicyPage();
            }

            if (UserIsEligibleForMasterDataOnboarding)
            {
                isErrorWithMasterDataStep = await AddMasterDataPage();
            }

            // this check is for cases when include(edit) masterdata step when already onboarded without masterdata step
            isErrorWithPolicyAcceptanceStep =
                (!OnboardingSteps.Steps.Contains(OnboardingStep.PolicyAcceptance) && user.Is18OrOlder()) |
                isErrorWithPolicyAcceptanceStep;

            isErrorWithMasterDataStep = (!OnboardingSteps.Steps.Contains(OnboardingStep.MasterData) &&
                                         HasNewInstitution) | isErrorWithMasterDataStep;

            // Only both flags together count as an error; either one alone lets onboarding
            // continue.
            if (isErrorWithPolicyAcceptanceStep & isErrorWithMasterDataStep)
            {
                LogUtils.LogMessageForReport("LoadOnboarding - Person has new institution but wrong OnboardingSteps",
                    LogLevel.Error);
                return true;
            }

            return false;
        }
        catch (Exception e)
        {
            return true;
        }
    }

    /// <summary>
    /// Loads the policy changes and the policy links in parallel and queues the policy step only if
    /// both succeed; otherwise it logs and reports an error.
    /// </summary>
    private async Task<bool> AddPolicyPage()
    {
        // Load Policy form & changes to it.
        try
        {
            var tasks = new Task<bool>[]
            {
                PolicyVM.LoadPrivacyPolicyChanges(),
                PolicyVM.LoadPolicyLinks()
            };

            var result = await Task.WhenAll(tasks);
            var isPrivacyPolicyChangeLoaded = result.All(result => result);

            if (isPrivacyPolicyChangeLoaded)
            {
                OnboardingSteps.Steps.Add(OnboardingStep.PolicyAcceptance);
                return false;
            }

            LogUtils.LogMessageForReport("LoadOnboarding - Person has pending privacy policy acceptance but loading failed.",
                LogLevel.Error);
            return true;
        }
        catch (Exception e)
        {
            return true;
        }
    }

    /// <summary>
    /// Employees skip consents. From the loader, true queues the consent step and false adds
    /// nothing. Null is logged and counted as an error, which makes LoadOnboarding return null.
    /// </summary>
    private async Task<bool> IsErrorWhenAddingConsentPage(ProfileManager user)
    {
        if (!user.IsEmployee())
        {
            var loadConsentsForOnboarding = await ConsentVM.LoadConsentsForOnboarding();
            if (loadConsentsForOnboarding == true)
            {
                OnboardingSteps.Steps.Add(OnboardingStep.Consents);
            }
            else if (!loadConsentsForOnboarding.HasValue)
            {
                LogUtils.LogMessageForReport("LoadOnboarding - There were no unanswered consents", LogLevel.Debug);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A false from the loader adds no step but is not an error; only an exception is.
    /// </summary>
    private async Task<bool> AddMasterDataPage()
    {
        try
        {
            if (await MasterDataVM.LoadMasterDataForOnboarding())
            {
                OnboardingSteps.Steps.Add(OnboardingStep.MasterData);
            }
        }
        catch (Exception e)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Children skip this check. Otherwise true queues the step, false adds nothing, and null is
    /// logged and counted as an error.
    /// </summary>
    private async Task<bool> IsErrorWhenAddingAdditionalMasterDataPage(ProfileManager user)
    {
        if (!user.IsChild())
        {
            var moveToAdditionalMasterData = await AdditionalMasterDataVM.LoadUnansweredAdditionalMaster();
            if (moveToAdditionalMasterData == true)
            {
                OnboardingSteps.Steps.Add(OnboardingStep.AdditionalMasterData);
            }
            else if (!moveToAdditionalMasterData.HasValue)
            {
                LogUtils.LogMessageForReport("LoadOnboarding - There were no unasnwered additional masterdata", LogLevel.Debug);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Marks onboarding complete through the service manager and logs which path was used, since
    /// the app onboarding step is only queued by LoadOnboardingFromLogin. It then calls the crash
    /// report logging regardless of the result and returns the service manager's answer.
    /// </summary>
    public async Task<bool> OnBoardingCompleted()
    {
        var response = await _onboardingServiceManager.MarkOnboardingComplete();

        if (OnboardingSteps?.Steps?.Contains(OnboardingStep.AppOnboarding) == true)
        {
            LogUtils.LogMessageForReport("OnboardingViewModel.OnBoardingCompleted (Login): Completed=" + response, LogLevel.Debug);
        }
        else
        {
            LogUtils.LogMessageForReport("OnboardingViewModel.OnBoardingCompleted (PinLogin): Completed=" + response, LogLevel.Debug);
        }

        new LoggingServiceManager().LogAllCrashReportsToBackend();
        return response;
    }

    /// <summary>
    /// Builds the texts for the warning dialog shown before leaving onboarding, using the generic
    /// OK and warning titles.
    /// </summary>
    public ConfirmBoxTexts AbortOnboardingConfirmBox()
    {
        return new ConfirmBoxTexts
        {
            OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
            Title = ConfirmBoxTexts.GenericWarningTitle,
            Description = ABORT_ONBOARDING_TEXT,
            ShowConfirmBox = true
        };
    }
}
