/*
 * Loads, validates and saves answers to additional master data questions, either for the signed-in
 * profile or for the profile in OtherProfileId. Each load call replaces the shared
 * AdditionalMasterData list and may filter it in place by the current portal role. ValidateData
 * and BackPressedFromEditMode then read and flag the responses in that list, and the save methods
 * post it back. Call a load method first: the validate, back and save members iterate the list
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Models;
using TellaRa.Models.Common;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;

namespace TellaRa.ViewModels.AdditionalMasterData;

public class AdditionalMasterDataViewModel
{
    /// <summary>
    /// Assigned only by the parameterless constructor; an instance built with the bool constructor
    /// has no service manager, so only its non-network members are usable.
    /// </summary>
    AdditionalMasterDataServiceManager _additionalMasterDataServiceManager;

    /// <summary>
    /// Replaced wholesale by each load call, filtered in place for onboarding and owner loads, and
    /// sent as-is by the save methods.
    /// </summary>
    public List<InstitutionProfileAdditionalMasterDataViewModel> AdditionalMasterData;
    public bool NotOnBoarding;
    /// <summary>
    /// Null means the signed-in profile's own data. When set, the load fetches that single profile
    /// and the save posts only the first entry through the employee call.
    /// </summary>
    public long? OtherProfileId;

    public bool CanEdit
    {
        get
        {
            if (AdditionalMasterData == null) return false;
            // False before a successful load. Otherwise true when at least one response in any
            // profile can be answered by the current profile.
            return AdditionalMasterData.Any(adm => adm.AdditionalDataResponses.Any(CanEditResponse));
        }
    }

    public bool CanEditResponse(SingleAdditionalMasterDataResponseViewModel responseViewModel)
    {
        return responseViewModel.CanCurrentProfileRespond;
    }

    /// <summary>
    /// Each translated text is looked up on every get, so it follows the language active at that
    /// moment.
    /// </summary>
    public static string TEXT_WARNING_ANSWER_NEEDED
    {
        get => "ONBOARDING_WARNING_ANSWER_INFO_NEEDED".Translate();
    }

    public static string TEXT_PHONE_WATERMARK
    {
        get => "MASTER_DATA_PHONE".Translate();
    }

    public static string TEXT_ONBOARDING_TITLE
    {
        get => "STEP_TITLE_ADDITIONAL".Translate();
    }

    public static string TEXT_ONBOARDING_DESCRIPTION
    {
        get => "STEP_DESCRIPTION_ADDITIONAL".Translate();
    }

    public static string TEXT_TITLE
    {
        get => "ADDITIONAL_DATA_MASTER_DATA_LABEL".Translate();
    }

    public static string TEXT_PROFILE_TITLE
    {
        get => "STEP_TITLE_ADDITIONAL".Translate();
    }

    public static string TEXT_PROFILE_EDIT_TITLE
    {
        get => "ACCESS_EDIT_ADDITIONAL_MASTERDATA".Translate();
    }

    public static string TEXT_EDIT_BUTTON
    {
        get => "BUTTON_EDIT".Translate();
    }

    public static string TEXT_SAVE_BUTTON
    {
        get => "BUTTON_SAVE".Translate();
    }

    public static string TEXT_CANCEL_BACK_BTN
    {
        get => "CANCEL".Translate().ToUpper();
    }

    public static string TEXT_ANSWER_YES
    {
        get => "ADDITIONAL_ANSWER_YES".Translate();
    }

    public static string TEXT_ANSWER_NO
    {
        get => "ADDITIONAL_ANSWER_NO".Translate();
    }

    public static string TEXT_ANSWER_NOT_ANSWERED
    {
        get => "STAMKORT_NOT_ANSWERED_TEXT".Translate();
    }

    public static string TEXT_NO_DATA_FOUND
    {
        get => "ADDITIONAL_MASTER_DATA_NO_INFORMATION".Translate();
    }

    public static string TEXT_VALIDATION_ERROR_GENERAL
    {
        get => "PROFILE_MASTERDATA_VALIDATION_ERROR_GENERAL".Translate();
    }

    public static string TEXT_BACK_WHEN_CHANGES1
    {
        get => "CANCEL_MODAL_TEXT1".Translate();
    }

    public static string TEXT_BACK_WHEN_CHANGES2
    {
        get => "CANCEL_MODAL_TEXT2".Translate();
    }

    public static string ACCESS_EDIT_BTN_HINT
    {
        get => "ADDITIONAL_EDIT_BTN_ACCESS_HINT".Translate();
    }

    public AdditionalMasterDataViewModel()
    {
        _additionalMasterDataServiceManager = new AdditionalMasterDataServiceManager();
    }

    public AdditionalMasterDataViewModel(bool thisIsForUniTest)
    {
    }

    /// <summary>
    /// Returns null when the call fails or yields no list, false when filtering leaves nothing, and
    /// true otherwise.
    /// </summary>
    public async Task<bool?> LoadUnansweredAdditionalMaster()
    {
        var response = await _additionalMasterDataServiceManager.GetAdditionalMasterDataForOnboarding();
        if (response?.Success == true)
        {
            this.AdditionalMasterData = response.Data;
            if (this.AdditionalMasterData != null)
            {
                for (int i = 0; i < this.AdditionalMasterData.Count; i++)
                {
                    // An entry without an institution profile counts as Other, so it survives only
                    // when the current role is also Other.
                    var profileRole = this.AdditionalMasterData[i].InstitutionProfile?.Role ??
                                         PortalRole.Other;

                    var currentRole = ProfileManager.Instance.PortalRole;
                    if (profileRole != currentRole)
                    {
                        // A mismatched role is kept only in one case: a Child entry seen by a
                        // Guardian. A Child entry seen by an Employee is removed.
                        if (profileRole != PortalRole.Child || currentRole != PortalRole.Guardian)
                        {
                            // The post-decrement makes the next pass re-check index i, which now
                            // holds the element that slid down, so no entry is skipped.
                            this.AdditionalMasterData.RemoveAt(i--);
                        }
                    }
                }
            }

            return this.AdditionalMasterData?.Any();
            
        }

        return null;
    }

    async Task<bool> LoadAdditionalMasterDataForOwner()
    {
        var request = new InstitutionProfilesMasterDataRequestModel();
        var list = new List<string>();
        // One role string per institution of the current profile; duplicates are kept.
        list.AddRange(ProfileManager.Instance.Profile.Institutions
            .Select(x => x.InstitutionRole.ToInstitutionRoleString()).ToList());
        request.InstitutionRoles = list.ToArray();
        // Restricts the request to questions that have already been responded to, unlike the
        // onboarding load.
        request.IsResponded = true;
        var response = await _additionalMasterDataServiceManager.GetAdditionalMasterDataForOnboarding(request);
        if (response?.Success == true)
        {
            AdditionalMasterData = response.Data;
            RemoveUnwantedMasterDataInstances();
            return AdditionalMasterData?.Any() ?? false;
        }

        return false;
    }


    public async Task<bool> LoadAdditionalMasterData()
    {
        if (OtherProfileId == null)
        {
            return await LoadAdditionalMasterDataForOwner();
        }

        // Another profile's data is not role-filtered; every returned entry is kept.
        AdditionalMasterData = await _additionalMasterDataServiceManager
            .GetAdditionalMasterData(new long[] { OtherProfileId.Value });

        return AdditionalMasterData?.Any() ?? false;
    }

    public async Task<bool> SaveUnansweredAdditionalMaster()
    {
        return await _additionalMasterDataServiceManager.PostAdditionalMasterDataForOnboarding(AdditionalMasterData);
    }

    public async Task<bool> SaveAdditionalMaster()
    {
        // For another profile only the first entry is posted. An empty list falls through to the
        // general post with the whole list.
        if (OtherProfileId != null && AdditionalMasterData.Any())
            return await _additionalMasterDataServiceManager.PostAdditionalMasterDataEmployee(AdditionalMasterData.First());
        else
            return await _additionalMasterDataServiceManager.PostAdditionalMasterData(AdditionalMasterData);
    }
    /// <summary>
    /// Sets ValidationFlag on every response and runs ValidatorManager on each. The returned box
    /// always carries the general error text; the collected warning only decides ShowConfirmBox.
    /// </summary>
    public ConfirmBoxTexts ValidateData()
    {
        string warningMessage = "";

        foreach (InstitutionProfileAdditionalMasterDataViewModel model in AdditionalMasterData)
        {
            foreach (SingleAdditionalMasterDataResponseViewModel response in model.AdditionalDataResponses)
            {
                response.ValidationFlag = true;


                if (CanEditResponse(response) && response.IsCurrentUserRequiredToFillOutAdditionalMasterData)
                {
                    // The effective answer is the pending value if set, else the stored one.
                    // Yes/no answers need a value; text answers need non-whitespace.
                    if ((response.IsYesNo && !(response.NewYesNoResponse ?? response.YesNoResponse).HasValue) || (!response.IsYesNo && string.IsNullOrWhiteSpace(response.NewResponse ?? response.Response)))
                    {
                        warningMessage = TEXT_WARNING_ANSWER_NEEDED;
                    }
                }

                if (CanEditResponse(response) && response.AnswerTypeString == Enums.AdditionalMasterDataResponseAnswerTypeEnum.PhoneNumber)
                {
                    // A phone number is checked when required or when non-blank, so an optional
                    // empty phone passes.
                    if (response.IsCurrentUserRequiredToFillOutAdditionalMasterData || !string.IsNullOrWhiteSpace(response.NewResponse ?? response.Response))
                    {
                        if (!EntryManager.IsValidPhoneNumber(response.NewResponse ?? response.Response))
                        {
                            // A later failing response overwrites any earlier message; only its
                            // non-emptiness matters for the result.
                            warningMessage = TEXT_WARNING_ANSWER_NEEDED + "\n" + model.ProfileName + "'s " + TEXT_PHONE_WATERMARK;
                        }
                    }
                }
                
                
                ValidatorManager.Validate(response);
            }
        }

        return new ConfirmBoxTexts
        {
            Title = ConfirmBoxTexts.GenericWarningTitle ,
            ShowConfirmBox = !string.IsNullOrWhiteSpace(warningMessage),

            Description = TEXT_VALIDATION_ERROR_GENERAL,
            OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle
        };
    }

    public ConfirmBoxTexts BackPressedFromEditMode()
    {
        // A change is judged by effective versus stored values. Null yes/no compares as false and
        // null text as "", so stored null with pending false is no change. Text questions with the
        // optional field visible are never counted.
        bool shouldShowWarning = AdditionalMasterData.Any(x => x.AdditionalDataResponses.Any(response =>
                 {
                     // Example: stored true, pending false gives true != false, so the warning is
                     // shown.
                     if (response.IsYesNo && !response.IsOptionalVisible && response.YesNoResponse.GetValueOrDefault() != (response.NewYesNoResponse ?? response.YesNoResponse).GetValueOrDefault())
                     {
                         return true;
                     }
                     if (response.IsYesNo && response.IsOptionalVisible && (response.YesNoResponse.GetValueOrDefault() != (response.NewYesNoResponse ?? response.YesNoResponse).GetValueOrDefault() || ((response.NewResponse ?? response.Response ?? "") != (response.Response ?? ""))))
                     {
                         return true;
                     }
                     if (!response.IsYesNo && !response.IsOptionalVisible && (response.NewResponse ?? response.Response ?? "") != (response.Response ?? ""))
                     {
                         return true;
                     }
                     return false;
                 }));


        // Flags are cleared whether or not changes exist, so validation markers disappear on
        // leaving edit mode.
        foreach (InstitutionProfileAdditionalMasterDataViewModel model in AdditionalMasterData)
        {
            foreach (SingleAdditionalMasterDataResponseViewModel response in model.AdditionalDataResponses)
            {
                response.ValidationFlag = false;
            }
        }

        // Yes/No buttons ask whether to discard the changes; with no changes the box is
        // suppressed.
        if (shouldShowWarning)
        {
            return new ConfirmBoxTexts
            {
                Title = ConfirmBoxTexts.GenericWarningTitle,
                ShowConfirmBox = true,
                Description = TEXT_BACK_WHEN_CHANGES1 + "\n" + TEXT_BACK_WHEN_CHANGES2,
                OKBtnTxt = TEXT_ANSWER_YES.ToUpper(),
                CancelBtnTxt = TEXT_ANSWER_NO.ToUpper()
            };
        }
        else
        {
            return new ConfirmBoxTexts
            {
                ShowConfirmBox = false
            };
        }
    }


    /// <summary>
    /// Maps each entry's role to 1 for Employee, 3 for Guardian and 2 otherwise, then compares it
    /// with the integer value of the current portal role. Example: a Guardian entry (3) is removed
    /// unless that value is 3. Child entries are always kept.
    /// </summary>
    private void RemoveUnwantedMasterDataInstances()
    {
        if (AdditionalMasterData == null) return;
        for (int i = 0; i < AdditionalMasterData.Count; i++)
        {
            // Expects every entry to carry an InstitutionProfile; the role is read without a null
            // check.
            int currentPortalNumber = AdditionalMasterData[i].InstitutionProfile.Role == Enums.PortalRole.Employee ? 1 : AdditionalMasterData[i].InstitutionProfile.Role == Enums.PortalRole.Guardian ? 3 : 2;
            if (currentPortalNumber != (int)ProfileManager.Instance.PortalRole && AdditionalMasterData[i].InstitutionProfile.Role != Enums.PortalRole.Child)
            {
                AdditionalMasterData.RemoveAt(i--);
            }
        }
    }

    public bool ShouldShowRevisionButton
    {
        get
        {
            // Shown only on the signed-in profile's own data, for a guardian, outside onboarding.
            return OtherProfileId == null && ProfileManager.Instance.IsGuardian() && NotOnBoarding;
        }
    }
}
