/*
 * Backs the screen for viewing and editing contact master data (phone numbers, external email,
 * profile descriptions) across a user's institution profiles, plus the choice of primary
 * institution. Data is loaded either for onboarding or by institution profile ids through the
 * master data service manager, and the result is stored in the public MasterData field; nearly
 * every other member reads that field, so a load must come first. Edit mode is pushed down to each
 * institution profile. Before UpdateMasterData posts the edited profiles and refreshes the profile
 * information, the view checks entries with ValidateData, BackPressedFromEditMode and
 * CheckDescriptionLimit.
 */
using TellaRa.DTOs.MasterData;
using TellaRa.Enums;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Models.Widgets;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using System;
using TellaRa.Utils;
using TellaRa.ViewModels.Consent;
using I18NPortable;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Utils.ValidationPattern.Helpers;

namespace TellaRa.ViewModels.MasterData
{
    public class MasterDataViewModel
    {
        /// <summary>
        /// These text properties are expression-bodied, so each read calls Translate again instead
        /// of caching a value.
        /// </summary>
        public static string TEXT_WARNING_ANSWER_NEEDED => "ONBOARDING_WARNING_ANSWER_INFO_NEEDED".Translate();

        public static string TEXT_HOME_PHONE_WATERMARK => "MASTER_DATA_HOME_PHONE".Translate();
        public static string TEXT_MOBILE_PHONE_WATERMARK => "MASTER_DATA_MOBILE_PHONE".Translate();
        public static string TEXT_WORK_PHONE_WATERMARK => "MASTER_DATA_WORK_PHONE".Translate();

        public static string TEXT_HOME_PHONE_LABEL => "MASTERDATA_HOME_PHONE_LABEL".Translate();
        public static string TEXT_MOBILE_PHONE_LABEL => "MASTERDATA_MOBILE_PHONE_LABEL".Translate();
        public static string TEXT_WORK_PHONE_LABEL => "MASTERDATA_WORK_PHONE_LABEL".Translate();

        public static string TEXT_EMAIL_LABEL => "MASTERDATA_EMAIL_LABEL".Translate();
        public static string TEXT_DESCRIPTION_LABEL => "MASTERDATA_DESCRIPTION_LABEL".Translate();
        /// <summary>
        /// _isYourOwnProfile starts as true and is only overwritten by GetProfileMasterDataWithId,
        /// so before a load this depends on the role alone.
        /// </summary>
        public bool ShouldShowWarningLabel => IsEmployee && _isYourOwnProfile;

        public static string TEXT_EXTERNAL_MAIL_WATERMARK => "MASTER_DATA_EXTERNAL_EMAIL".Translate();
        public static string TEXT_AULA_MAIL => "MASTER_DATA_AULA_EMAIL".Translate();
        public static string TEXT_EMAIL => "MASTER_DATA_EMAIL".Translate();

        public static string TEXT_INTERNAL_MAIL_WATERMARK => "MASTER_DATA_INTERNAL_EMAIL_MOBILE".Translate();
        public static string TEXT_BOARDMEMBER_DESCRIPTION_WATERMARK => "MASTER_BOARDMEMBER_DESCRIPTION_WATERMARK_MOBILE".Translate();

        public static string TEXT_TITLE => "CONTACT_INFORMATION".Translate().ToUpper();

        public static string TEXT_ONBOARDING_TITLE => "STEP_TITLE_UPDATE".Translate();

        public static string TEXT_ONBOARDING_TITLE_EDIT => "STEP_TITLE_UPDATE_EDIT".Translate();
        public static string TEXT_ONBOARDING_DESCRIPTION => "STEP_DESCRIPTION_UPDATE".Translate();
        public static string TEXT_EDIT_BUTTON => "BUTTON_EDIT".Translate();
        public static string TEXT_SAVE_BUTTON => "BUTTON_SAVE".Translate();
        public static string TEXT_CANCEL_BACK_BTN => "CANCEL".Translate().ToUpper();
        public static string TEXT_BACK_WHEN_CHANGES1 => "CANCEL_MODAL_TEXT1".Translate();
        public static string TEXT_BACK_WHEN_CHANGES2 => "CANCEL_MODAL_TEXT2".Translate();

        public static string TEXT_ANSWER_YES => "MASTER_ANSWER_YES".Translate();
        public static string TEXT_ANSWER_NO => "MASTER_ANSWER_NO".Translate();

        public static string TEXT_PRIMARY_INSTITUTION => "CHOOSE_PRIMARY_INSTITUTION".Translate().ToUpper();
        public static string CHOOSE_PRIMARY_INSTITUTION_TOOLTIP => "CHOOSE_PRIMARY_INSTITUTION_TOOLTIP".Translate();
        public static string TEXT_EMLOYEE_ADDITIONAL_INFORMATION => "MASTERDSATA_EMPLOYEE_ADDITIONAL_INFORMATION".Translate();
        public static string TEXT_VALIDATION_ERROR_GENERAL => "PROFILE_MASTERDATA_VALIDATION_ERROR_GENERAL".Translate();
        public static string TEXT_HAS_CUSTODY => "PROFILE_MASTERDATA_HAS_CUSTODY".Translate();
        public static string TEXT_RELATION => "PROFILE_MASTERDATA_RELATION".Translate();

        public static string TEXT_CHANGE_PICTURE => "PROFILE_CHANGE_PICTURE".Translate();
        public static string TEXT_SET_PICTURE => "PROFILE_CHANGE_PICTURE_BUTTON".Translate();
        public static string TEXT_DELETE_PICTURE => "PROFILE_DELETE_PICTURE".Translate();
        public static string TEXT_DELETE_PICTURE_WARNING_GUARDIAN => "PROFILE_DELETE_PICTURE_WARNING_GUARDIAN".Translate();
        public static string TEXT_DELETE_PICTURE_WARNING_CHILD_AND_EMPLOYEE => "PROFILE_DELETE_PICTURE_WARNING_CHILD_AND_EMPLOYEE".Translate();
        public static string TEXT_DELETE_PICTURE_WARNING_GUARDIAN_FOR_CHILD => "PROFILE_DELETE_PICTURE_WARNING_GUARDIAN_DELETE_FOR_CHILD".Translate();
        public static string TEXT_DELETE_PICTURE_WARNING_EMPLOYEE_FOR_CHILD => "PROFILE_DELETE_PICTURE_WARNING_EMPLOYEE_DELETE_FOR_CHILD".Translate();
        public static string TEXT_EDIT => "BUTTON_EDIT".Translate();

        public static string TITLE_PROFILE_PICTURE => "MASTER_DATA_PROFILE_PICTURE_TITLE".Translate().ToUpper();

        public static string TEXT_PROFILE_PICTURE_SAVE => "MASTER_DATA_PROFILE_PICTURE_SAVE".Translate().ToUpper();

        public static string SHARING_INFORMATION_TEXT => "SHARING_INFORMATION".Translate();

        /// <summary>
        /// Read by GetContactList, and only takes effect when the current user is a guardian.
        /// </summary>
        public bool ShouldHideCustody { get; set; } = false;

        /// <summary>
        /// Only consulted when viewing someone else's profile; see
        /// ShouldShowSharingContactInformation.
        /// </summary>
        public bool ShouldHideSharingContactInformation { get; set; } = false;

        /// <summary>
        /// Prefers ContactListOnlyGroupHomes when it is set and otherwise falls back to
        /// AllProfilesForCurrentUser, so MasterData must be loaded unless the group-home list was
        /// assigned. Clearing HasCustody changes the profile objects themselves, so the cleared
        /// value is also seen by any other list holding them.
        /// </summary>
        public List<InstitutionProfileMasterDataViewModel> GetContactList()
        {
            var lst =  ContactListOnlyGroupHomes ?? MasterData.AllProfilesForCurrentUser;
            if ((ProfileManager.Instance.IsGuardian())&&(ShouldHideCustody))
            {
                foreach (var item in lst)
                {
                    item.HasCustody = null;
                }
            }

            return lst;
        }

        private bool IsEmployee => ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Backing field, kept so the setter can fan the value out to the profiles.
        /// </summary>
        bool _isEditMode;
        /// <summary>
        /// The setter needs a loaded MasterData. It updates only MasterData.InstitutionProfiles,
        /// not the profiles reached through MasterData.Children.
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                _isEditMode = value;
                foreach (InstitutionProfileMasterDataViewModel inst in MasterData.InstitutionProfiles)
                {
                    inst.IsEditMode = value;
                }
            }
        }

        private readonly IMasterDataServiceManager _masterDataServiceManager;
        /// <summary>
        /// Replaced on every load, and left null when a load returns nothing.
        /// </summary>
        public MasterDataModelViewModel MasterData;
        private bool _isYourOwnProfile = true;

        /// <summary>
        /// Set by FetchData from FetchConsentsForOtherUser. It stays false until FetchData has run.
        /// </summary>
        private bool _isAnyConsentsFetched = false;
        
        /// <summary>
        /// When non-null, GetContactList returns this list instead of the full profile list.
        /// </summary>
        public List<InstitutionProfileMasterDataViewModel> ContactListOnlyGroupHomes;

        /// <summary>
        /// Without an injected manager, a new MasterDataServiceManager is created.
        /// </summary>
        public MasterDataViewModel(IMasterDataServiceManager masterDataServiceManager = null, FileServiceManager fileServiceManager = null)
        {
            _masterDataServiceManager = masterDataServiceManager ?? new MasterDataServiceManager();
        }
        public AulaFilePickerEnum AvailablePickerOptions => AulaFilePickerEnum.MediaLibrary | AulaFilePickerEnum.PhotoCamera;

        
        private bool HasRightToSeeConsents => PermissionUtils.HasRightsOn(PermissionEnum.VIEW_USERS_CONSENTS, true);

        /// <summary>
        /// Always false in edit mode. For your own profile the grouping is ((child and above
        /// consent age in one institution) or guardian) and HasConsents. For another user's profile
        /// it needs the consent permission, consents found by FetchData, and the hide flag unset.
        /// </summary>
        public bool ShouldShowSharingContactInformation
        {
            get
            {
                if (IsEditMode)
                    return false;
                if (_isYourOwnProfile)
                {
                    var pm = ProfileManager.Instance;
                    return (pm.IsChild() && pm.IsAboveConsentAgeInOneInstitution || pm.IsGuardian()) && pm.HasConsents;
                }

                return HasRightToSeeConsents && _isAnyConsentsFetched && !ShouldHideSharingContactInformation;
            }
        }
        public string ChoosePrimaryInstitutionDescriptionText
        {
            get
            {
                if (!ProfileManager.Instance.IsEmployee())
                {
                    return ("CHOOSE_PRIMARY_INSTITUTION_LONG_GUARDIAN".Translate()).ToUpper();
                }
                else
                {
                    return ("CHOOSE_PRIMARY_INSTITUTION_LONG_EMPLOYEE".Translate()).ToUpper();
                }
            }
        }

        /// <summary>
        /// Counts distinct institution codes among employee or guardian profiles. A null MasterData
        /// or profile list gives -1, so the result is false. Example: two profiles with code A and
        /// one with code B give a count of 2, which is true.
        /// </summary>
        public bool IsEmployeeOrGuardianWithMultipleInstitutions => (MasterData?.InstitutionProfiles?
                                                                        .Where(instProfile => instProfile.IsEmployee || instProfile.IsGuardian)
                                                                        .Select(instProfile => instProfile.InstitutionCode)
                                                                        .Distinct()
                                                                        .Count() ?? -1) >= 2;

        /// <summary>
        /// Returns null when no item is selected, including when the list is empty.
        /// </summary>
        public PrimaryInstitutionItemViewModel SelectedPrimaryInstitution()
        {
            return GetPrimaryInstitutionItems()
                .FirstOrDefault(primaryInstItem => primaryInstItem.IsSelected == true);
        }

        /// <summary>
        /// Builds one item per employee or guardian profile, marks it selected when IsPrimary is
        /// true (null counts as false), and orders the items by text with the Danish comparer.
        /// MoveToTop is then applied with the IsSelected predicate. A missing MasterData or profile
        /// list yields an empty list rather than null.
        /// </summary>
        public List<PrimaryInstitutionItemViewModel> GetPrimaryInstitutionItems()
        {
            var results = MasterData?.InstitutionProfiles?
                .Where(instProfile => instProfile.IsEmployee || instProfile.IsGuardian)
                .Select(instProfile => new PrimaryInstitutionItemViewModel(instProfile.InstitutionName, instProfile.InstitutionProfileId) { IsSelected = instProfile.IsPrimary ?? default })
                .Distinct()
                .OrderBy(x => x.Text, StringUtils.DanishStringComparer)
                .ToList();

            results ??= new List<PrimaryInstitutionItemViewModel>();

            results.MoveToTop(x => x.IsSelected);

            return results;
        }
        /// <summary>
        /// Replaces MasterData and returns false when the service gives nothing back. The
        /// onboarding flags are applied both to the user's own profiles and to each child's
        /// institution profile.
        /// </summary>
        public async Task<bool> LoadMasterDataForOnboarding()
        {
            this.MasterData = await _masterDataServiceManager.GetMasterDataForOnboarding();
            if (MasterData == null)
            {
                return false;
            }
            MasterData.InstitutionProfiles?.ForEach(SetControlFlagsForOnboarding);
            MasterData.Children?.ForEach(x => SetControlFlagsForOnboarding(x.InstitutionProfile));
            return true;
        }

        /// <summary>
        /// Onboarding always allows contact info to be viewed and edited but hides the profile
        /// description. Profiles with CurrentUserCanSeeProfileDescription false have their
        /// descriptions nulled by SetDescriptionIfNotBoardMember when UpdateMasterData runs.
        /// </summary>
        private static void SetControlFlagsForOnboarding(InstitutionProfileMasterDataViewModel institutionProfile)
        {
            institutionProfile.CurrentUserCanEditContactInformation = true;
            institutionProfile.CurrentUserCanViewContactInformation = true;
            institutionProfile.CurrentUserCanSeeProfileDescription = false;
            institutionProfile.CurrentUserCanEditProfileDescription = false;
        }

        /// <summary>
        /// The consent lookup runs after the load because it reads MasterData. It runs even when
        /// the load failed, and the returned value reflects only the load.
        /// </summary>
        public async Task<bool> FetchData(List<long> instProfileIds, bool isYourOwnProfile = false)
        {
            var success = await GetProfileMasterDataWithId(instProfileIds, isYourOwnProfile);
            _isAnyConsentsFetched = await FetchConsentsForOtherUser();
            return success;
        }

        /// <summary>
        /// Queries consents only for an employee whose loaded profiles contain no Employee-role
        /// entry; a null list also counts as none. The lookup uses the first institution profile
        /// id, or -1 when there is none, and returns true when at least one consent comes back.
        /// </summary>
        private async Task<bool> FetchConsentsForOtherUser()
        {
            var isEmployee = ProfileManager.Instance.IsEmployee();
            var hasNoMultipleInstitutions = !MasterData?.AllProfilesForCurrentUser?
                .Any(x => x.Role == PortalRole.Employee) ?? true;

            if (isEmployee && hasNoMultipleInstitutions)
            {
                var instProfId = MasterData?.InstitutionProfiles?.FirstOrDefault()?.InstitutionProfileId ?? -1;
                var consents = await new ConsentServiceManager().GetConsentsById(instProfId);
                return consents?.Any() ?? false;
            }
            return false;
        }

        /// <summary>
        /// _isYourOwnProfile is stored before the request, so it changes even when the load fails.
        /// failSilently is passed straight to the service manager. The result is false when no
        /// institution profiles were returned.
        /// </summary>
        public async Task<bool> GetProfileMasterDataWithId(List<long> instProfileId, bool isYourOwnProfile = false, bool failSilently = false)
        {
            _isYourOwnProfile = isYourOwnProfile;
            var masterDataArg = new ProfileMasterDataArgument
            {
                InstProfileIds = instProfileId
            };

            MasterData = await _masterDataServiceManager.GetProfileMasterData(masterDataArg, failSilently);
            if (MasterData?.InstitutionProfiles == null)
            {
                return false;
            }
            BuildContactInfoOnboardingData(isYourOwnProfile);

            return true;
        }

        /// <summary>
        /// Only runs for the current user's own profile when that user is not an employee. For
        /// guardians, each relation with HasCustody true is appended to InstitutionProfiles, so
        /// custody children take part in edit mode and the update. The profile whose id matches the
        /// logged-in institution profile is then marked primary, and its id is recorded.
        /// </summary>
        private void BuildContactInfoOnboardingData(bool isYourOwnProfile)
        {
            if (!isYourOwnProfile || ProfileManager.Instance.IsEmployee())
            {
                return;
            }

            var preferredInstProfileId = ProfileManager.Instance.Profile.InstitutionProfile.InstitutionProfileId;
            
            if (ProfileManager.Instance.IsGuardian())
            {

                var childrinsProfilesList = MasterData.InstitutionProfiles
                                        .SelectMany(x => x.Relations)
                                        .Where(x => x.HasCustody ?? false)
                                        .ToList();

                MasterData.InstitutionProfiles.AddRange(childrinsProfilesList);
            }

            var currentPreferred = MasterData.InstitutionProfiles
                .FirstOrDefault(x => preferredInstProfileId == x.InstitutionProfileId);
                
            if (currentPreferred != null)
            {
                currentPreferred.IsPrimary = true;
                MasterData.PrimaryInstitutionProfileId = currentPreferred.InstitutionProfileId;
            }
        }

        /// <summary>
        /// Always hidden in the public view. Children see the button only when contact info is
        /// editable; every other role sees it.
        /// </summary>
        public bool ShowEditButton(bool publicView)
        {
            return !publicView &&
                   (ProfileManager.Instance.IsContactInfoEditable || !ProfileManager.Instance.IsChild());
        }

        /// <summary>
        /// Nulls InstitutionProfileDescriptions on every profile where the current user can't see
        /// the description, before UpdateMasterData builds the post data.
        /// </summary>
        private void SetDescriptionIfNotBoardMember()
        {
            var profilesWithoutBoardMember = MasterData.AllProfilesForCurrentUser
                .Where(item => !item.CurrentUserCanSeeProfileDescription);

            if (!profilesWithoutBoardMember.Any())
                return;

            foreach (var instProf in profilesWithoutBoardMember)
            {
                instProf.InstitutionProfileDescriptions = null;
            }
        }

        /// <summary>
        /// During onboarding only InstitutionProfiles the user may edit are sent; otherwise all
        /// profiles for the current user are sent. Profile information is refreshed whether or not
        /// the update succeeded. The profile-image notification is sent only for a successful
        /// non-onboarding save where the primary-institution change flag is true.
        /// </summary>
        public async Task<bool> UpdateMasterData(bool isOnboarding = false, bool skipAdminChangeCheck = false)
        {
            SetDescriptionIfNotBoardMember();

            bool success = false;
            var dataToUpdate = new List<InstitutionProfileMasterDataViewModel>();
            if (isOnboarding)
            {
                dataToUpdate.AddRange(MasterData.InstitutionProfiles.Where(x => x.CurrentUserCanEditContactInformation));
            }
            else
            {
                dataToUpdate.AddRange(MasterData.AllProfilesForCurrentUser);
            }

            var postData = new PostMasterDataDto(dataToUpdate, MasterData.IsChangedPrimaryInstProfile, GetPrimaryInstitutionProfileId(), isOnboarding);
            success = await _masterDataServiceManager.UpdateMasterData(postData, isOnboarding);

            await ProfileServiceManager.Instance.UpdateAllProfileInformation(null, skipAdminChangeCheck);
            
            if (success && !isOnboarding)
            {
                if (postData.IsChangedPrimaryInstProfile.HasValue)
                {
                    if (postData.IsChangedPrimaryInstProfile.Value)
                    {
                        Utils.MessagingCenter.ProfileBarMessagingCenter.NotifyProfileImageChanged(this);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Children never send a primary institution id, so null is returned for them.
        /// </summary>
        private long? GetPrimaryInstitutionProfileId()
        {
            if (ProfileManager.Instance.IsChild())
                return null;

            return MasterData.PrimaryInstitutionProfileId;
        }

        /// <summary>
        /// Checks each profile in AllProfilesForCurrentUser until the first invalid one; that
        /// profile's ValidationFlag is set and ValidatorManager is run on it. Children's profiles
        /// are checked only when AllProfilesForCurrentUser has the same count as
        /// InstitutionProfiles and at least one child exists. The returned box always carries the
        /// general error text; the specific message only decides ShowConfirmBox.
        /// </summary>
        public async Task<ConfirmBoxTexts> ValidateData()
        {
            var validateResult = string.Empty;
            string tempMessage = string.Empty;
            foreach (var InstProfMasterData in MasterData.AllProfilesForCurrentUser)
            {
                InstProfMasterData.ValidationFlag = false;
                tempMessage = ValidateOneProfile(InstProfMasterData);
                if (!string.IsNullOrEmpty(tempMessage))
                {
                    InstProfMasterData.ValidationFlag = true;
                    await ValidatorManager.Validate(InstProfMasterData, true, true);
                    validateResult = tempMessage;
                    break;
                }
            }

            if (MasterData.AllProfilesForCurrentUser.Count == MasterData.InstitutionProfiles.Count
                && MasterData.Children?.Any() == true)
            {
                foreach (var InstProfMasterData in MasterData.Children.Select(x => x.InstitutionProfile))
                {
                    InstProfMasterData.ValidationFlag = false;
                    tempMessage = ValidateOneProfile(InstProfMasterData);
                    if (!string.IsNullOrEmpty(tempMessage))
                    {
                        InstProfMasterData.ValidationFlag = true;
                        await ValidatorManager.Validate(InstProfMasterData, true, true);
                        validateResult = tempMessage;
                        break;
                    }
                }
            }

            return new ConfirmBoxTexts { OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle, Title = ConfirmBoxTexts.GenericWarningTitle, Description = TEXT_VALIDATION_ERROR_GENERAL, ShowConfirmBox = !string.IsNullOrWhiteSpace(validateResult) };
        }

        /// <summary>
        /// Checks the fields in a fixed order (external email, home, mobile, then work phone) and
        /// returns at the first failure, so at most one problem is reported per profile. An empty
        /// string means valid. Example: a valid email with a bad home phone gives the warning text,
        /// a newline, then "&lt;FirstName&gt;'s " and the home-phone watermark.
        /// </summary>
        private string ValidateOneProfile(InstitutionProfileMasterDataViewModel InstProfMasterData)
        {
            var message = string.Empty;
            if (!EntryManager.IsValidEmail(InstProfMasterData.ExternalEmail))
            {
                message += TEXT_WARNING_ANSWER_NEEDED + "\n" + InstProfMasterData.FirstName + "'s " + TEXT_EXTERNAL_MAIL_WATERMARK;
                return message;
            }

            if (!EntryManager.IsValidPhoneNumber(InstProfMasterData.HomePhoneNumber))
            {
                message += TEXT_WARNING_ANSWER_NEEDED + "\n" + InstProfMasterData.FirstName + "'s " + TEXT_HOME_PHONE_WATERMARK;
                return message;
            }

            if (!EntryManager.IsValidPhoneNumber(InstProfMasterData.MobilePhoneNumber))
            {
                message += TEXT_WARNING_ANSWER_NEEDED + "\n" + InstProfMasterData.FirstName + "'s " + TEXT_MOBILE_PHONE_WATERMARK;
                return message;
            }

            if (!EntryManager.IsValidPhoneNumber(InstProfMasterData.WorkPhoneNumber))
            {
                message += TEXT_WARNING_ANSWER_NEEDED + "\n" + InstProfMasterData.FirstName + "'s " + TEXT_WORK_PHONE_WATERMARK;
                return message;
            }

            return message;
        }

        /// <summary>
        /// A profile counts as changed when any field differs from its stored original, with a null
        /// current value treated as "". Phone originals are compared as-is, while email and
        /// description originals also map null to "". ValidationFlag is cleared on all profiles
        /// whether or not anything changed, and the yes/no box is shown only when there are
        /// changes.
        /// </summary>
        public ConfirmBoxTexts BackPressedFromEditMode()
        {
            var isChanged = MasterData.AllProfilesForCurrentUser.Any(
                x => x.OriginalHomePhoneNumber != (x.HomePhoneNumber ?? "") ||
                     x.OriginalMobilePhoneNumber != (x.MobilePhoneNumber ?? "") ||
                     x.OriginalWorkPhoneNumber != (x.WorkPhoneNumber ?? "") ||
                     (x.OriginalExternalEmail ?? "") != (x.ExternalEmail ?? "") ||
                     (x.OriginalDescription ?? "") != (x.InstitutionProfileDescriptions ?? ""));

            foreach (var InstProfMasterData in MasterData.AllProfilesForCurrentUser)
            {
                InstProfMasterData.ValidationFlag = false;
            }

            if (isChanged)
            {
                return
                    new ConfirmBoxTexts
                    {
                        Title = ConfirmBoxTexts.GenericWarningTitle,
                        ShowConfirmBox = true,
                        Description = TEXT_BACK_WHEN_CHANGES1 + "\n" + TEXT_BACK_WHEN_CHANGES2,
                        OKBtnTxt = TEXT_ANSWER_YES.ToUpper(),
                        CancelBtnTxt = TEXT_ANSWER_NO.ToUpper()
                    };
            }

            return new ConfirmBoxTexts { ShowConfirmBox = false };
        }

        /// <summary>
        /// Returns null when every description is within 600 characters, so callers must check for
        /// null. A null description never trips the limit, because the lifted comparison on null is
        /// false.
        /// </summary>
        public ConfirmBoxTexts CheckDescriptionLimit()
        {
            if (MasterData.AllProfilesForCurrentUser.Any(x => x.InstitutionProfileDescriptions?.Length > 600))
            {
                return new ConfirmBoxTexts
                {
                    Description = "WARNING_MASTER_DATA_MAX_LENGTH_DESCRIPTION".Translate(),
                    ShowConfirmBox = true
                };
            }
            return null;
        }

        /// <summary>
        /// An existing picture URL gives the upper-cased "change" text. A null or empty URL gives
        /// the set-picture text unchanged.
        /// </summary>
        public static string GetChangeButtonText(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                return TEXT_CHANGE_PICTURE.ToUpper();
            }
            return TEXT_SET_PICTURE;
        }
    }
}
