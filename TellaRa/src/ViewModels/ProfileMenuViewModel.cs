/*
 * Backs a profile menu screen that shows either the signed-in user's own profile or one reached by
 * search, chosen by the constructor flag. LoadInstProfileMasterDataViewModel fetches master data
 * through MasterDataViewModel and swaps InstProfileMasterDataViewModel for the matching
 * institution profile, which most later members read. GenerateTableViewButtons builds the menu
 * options from the viewer's portal role, the target's data and permissions, and caches the list
 * for ShowMasterDataButton. The text and flag properties recompute on each read from
 * ProfileManager, the permission helpers and the loaded master data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Exceptions;
using TellaRa.Models.Institutions;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.MasterData;
using CommonServiceLocator;
using I18NPortable;
using ProfileOptionEnum = TellaRa.ViewModels.ProfilesMenu.ProfileOption;

namespace TellaRa.ViewModels
{
    public class ProfileMenuViewModel
    {
        public AdditionalMasterDataViewModel AdditionalMasterDataViewModel;
        public MasterDataViewModel MasterDataViewModel;

        /// <summary>
        /// Holds the list from the last GenerateTableViewButtons call; it stays null until then, so
        /// ShowMasterDataButton reads false before the first call.
        /// </summary>
        private List<ProfileOptionEnum> _profileAvailableOptions;

        public static string LastActiveText => "PROFILE_LAST_ACTIVE_TEXT".Translate();
        public static string Never => "PROFILE_NEVER".Translate();
        public static string ProfileLabelText => "PROFILE_LABEL".Translate().ToUpper();
        public static string MyProfileLabelText => "MY_PROFILE_TITLE".Translate().ToUpper();
        public static string PrivacyPolicyText => "PROFILE_MENU_GENERALTERMS".Translate();
        public static string LogOutLabelText => "PROFILE_LOG_OUT_TEXT".Translate().ToUpper();
        public static string EditProfileImageAccessibilityText => "PROFILE_CHANGE_PICTURE".Translate().ToLower();
        public static string SendMessageText => "MESSAGE_LABEL_CONTENTS".Translate();
        public static string NavigateToProfilePageText => "NAVIGATE_TO_PROFILE_TEXT".Translate().ToLower();

        /// <summary>
        /// Resolved from the service locator on every access rather than stored.
        /// </summary>
        private ICrossPlatformNativeUrlLauncherService _crossPlatformNativeUrlLauncherService => ServiceLocator.Current.GetInstance<ICrossPlatformNativeUrlLauncherService>();

        public InstitutionProfileMasterDataViewModel InstProfileMasterDataViewModel { get; set; }

        /// <summary>
        /// True only when the cached option list contains ContactInformation.
        /// </summary>
        public bool ShowMasterDataButton => _profileAvailableOptions?.Any(x => x == ProfileOptionEnum.ContactInformation) ?? false;
        bool AllowToSeeMasterData => PermissionUtils.HasRightsOn(PermissionEnum.VIEW_USERS_ADDITIONAL_DATA, true);

        public bool OwnProfileClicked { get; set; }

        public long InstitutionProfileId { get; }
        /// <summary>
        /// Read only in the Guardian and Child branch of GenerateTableViewButtons, after that
        /// branch has checked that the view model has an institution profile id.
        /// </summary>
        bool SearchShowContactInfoGuardianChild => InstProfileMasterDataViewModel.CurrentUserCanViewContactInformation;
        public string LastActiveString => CreateLastActiveString();
        public bool HideLastActiveText => DecideIfLastActiveLblShouldHidden();

        public ProfileMenuViewModel(long institutionProfileId, bool ownProfileClicked)
        {
            OwnProfileClicked = ownProfileClicked;
            InstitutionProfileId = institutionProfileId;
            // Starts with an empty instance so properties have an object to read before loading;
            // the load can later replace it with null when no profile matches.
            InstProfileMasterDataViewModel = new InstitutionProfileMasterDataViewModel();
            AdditionalMasterDataViewModel = new AdditionalMasterDataViewModel();
            MasterDataViewModel = new MasterDataViewModel(null, null);
        }

        public async Task<bool> LoadInstProfileMasterDataViewModel()
        {
            // Sends every institution profile id of the signed-in user when the target is one of
            // them, otherwise only the target id; a false result leaves
            // InstProfileMasterDataViewModel untouched.
            var callGetInstProfileMasterDataApi = await MasterDataViewModel.GetProfileMasterDataWithId(GetInstProfileIdListIfMyOwnProfile(), false, true);

            if (callGetInstProfileMasterDataApi)
            {
                // Picks the entry whose id equals InstitutionProfileId, e.g. id 42 with returned
                // profiles 17 and 42 selects 42; a missing MasterData, missing list or no match
                // sets it to null.
                InstProfileMasterDataViewModel = MasterDataViewModel.MasterData?.InstitutionProfiles?.FirstOrDefault(x =>
                        x.InstitutionProfileId == InstitutionProfileId);
            }
            return callGetInstProfileMasterDataApi;
        }

        public bool IsLoggedInUser()
        {
            // Falls back to comparing -1 when no profile view model exists, and returns false when
            // ProfileManager or its id list is null.
            return ProfileManager.Instance?.InstitutionProfileIdList?.Contains(InstProfileMasterDataViewModel?.InstitutionProfileId ?? -1) ?? false;
        }

        public List<ProfileOptionEnum> GenerateTableViewButtons()
        {
            // ProfileImage is always the first option in both own-profile and search modes.
            var availableOptions = new List<ProfileOptionEnum>() {ProfileOptionEnum.ProfileImage};
            var userProfile = ProfileManager.Instance;

            if (OwnProfileClicked)
            {
                // Employees and guardians get contact and additional data, children only contact,
                // other roles neither; the three fixed options follow in order, e.g. a child gets
                // ProfileImage, ContactInformation, Settings, AulaInfo, PrivacyPolicyAndLogOut.
                switch (userProfile.PortalRole)
                {
                    case PortalRole.Employee:
                    case PortalRole.Guardian:
                        availableOptions.Add(ProfileOptionEnum.ContactInformation);
                        availableOptions.Add(ProfileOptionEnum.AdditionalData);
                        break;
                    case PortalRole.Child:
                        availableOptions.Add(ProfileOptionEnum.ContactInformation);
                        break;
                }
                availableOptions.AddRange(new List<ProfileOptionEnum> {
                    ProfileOptionEnum.Settings,
                    ProfileOptionEnum.AulaInfo,
                    ProfileOptionEnum.PrivacyPolicyAndLogOut
                });
            }
            else //Search
            {
                // The null-conditional makes this false when no profile view model is loaded, so
                // search mode then offers only ProfileImage.
                if (InstProfileMasterDataViewModel?.InstitutionProfileId != null)
                {
                    switch (userProfile.PortalRole)
                    {
                        case PortalRole.Employee:
                            {
                                // An employee viewer needs both the per-profile contact flag and
                                // the additional-data permission for the two options.
                                if(InstProfileMasterDataViewModel.CurrentUserCanViewContactInformation)
                                {
                                    availableOptions.Add(ProfileOptionEnum.ContactInformation);
                                }

                                if (AllowToSeeMasterData)
                                {
                                    availableOptions.Add(ProfileOptionEnum.AdditionalData);
                                }
                            }
                            break;

                        case PortalRole.Guardian:
                        case PortalRole.Child:
                            {
                                if (!availableOptions.Contains(ProfileOptionEnum.ContactInformation) && SearchShowContactInfoGuardianChild)
                                {
                                    availableOptions.Add(ProfileOptionEnum.ContactInformation);
                                }
                            }
                            break;
                    }

                    //Hide AdditionalMasterData button if search target is an Employee and logged in user is not a leader
                    if (InstProfileMasterDataViewModel?.Role == PortalRole.Employee &&
                        !LoggedInUserIsLeader(InstProfileMasterDataViewModel.InstitutionCode))
                    {
                        // Overrides the Employee branch: an employee viewing another employee at
                        // an institution where they are not Leader loses AdditionalData even with
                        // the permission.
                        availableOptions.RemoveAll(x => x == ProfileOptionEnum.AdditionalData);
                    }
                }
            }
            // Cached so ShowMasterDataButton reflects the same options the view was built from.
            _profileAvailableOptions = availableOptions;
            return availableOptions;
        }

        public void NavigateToAulaInfoHelpPage() => _crossPlatformNativeUrlLauncherService.LaunchUrlInNativeBrowser(AulaInfoUrls.AulaInfoUrl);

        /// <summary>
        /// Builds the image from InstProfileMasterDataViewModel with a large thumbnail and a
        /// display name of first name, a space, then last name.
        /// </summary>
        public ImageViewModel GetMasterDataProfileImage(InstitutionProfileMasterDataViewModel institutionProfile)
        {
            var profileImage = new ImageViewModel
            {
                ThumbnailSize = ThumbnailSizeEnum.L,
            };

            profileImage.InitUser(InstProfileMasterDataViewModel.ProfileId,
                InstProfileMasterDataViewModel.Role,
                $"{InstProfileMasterDataViewModel.FirstName} {InstProfileMasterDataViewModel.LastName}",
                InstProfileMasterDataViewModel.ShortName,
                InstProfileMasterDataViewModel.ProfilePicture,
                InstProfileMasterDataViewModel.InstitutionProfileId);

            return profileImage;
        }

        private string CreateLastActiveString()
        {
            if (InstProfileMasterDataViewModel != null)
            {
                // Produces the label text followed by a space and either the formatted last
                // activity date or the translated never text; empty when nothing is loaded.
                var lastActivityButtonText = InstProfileMasterDataViewModel.LastActivity != null
                    ? DateUtils.GetFullDateAndYear((DateTime)InstProfileMasterDataViewModel.LastActivity)
                    : Never;

                return LastActiveText + ' ' + lastActivityButtonText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks run in order: hidden for the own profile, for any viewer who is not an employee,
        /// and for the viewer's own institution profile; shown for guardian or child targets; for
        /// other targets shown only with SEE_EMPLOYEE_LAST_LOGIN on the target's institution.
        /// </summary>
        private bool DecideIfLastActiveLblShouldHidden()
        {
            var userProfile = ProfileManager.Instance;

            if (OwnProfileClicked)
            {
                return true;
            }

            if (userProfile.PortalRole != PortalRole.Employee)
            {
                return true;
            }

            // Compares only the viewer's current institution profile id, not the whole id list
            // used elsewhere.
            if (userProfile.InstitutionProfileId == InstProfileMasterDataViewModel.InstitutionProfileId)
            {
                return true;
            }

            if (InstProfileMasterDataViewModel.Role == PortalRole.Guardian ||
                InstProfileMasterDataViewModel.Role == PortalRole.Child)
            {
                return false;
            }

            return !PermissionUtils.HasRightOnInstitution(PermissionEnum.SEE_EMPLOYEE_LAST_LOGIN, InstProfileMasterDataViewModel.InstitutionCode);
        }

        private bool LoggedInUserIsLeader(string institutionCode)
        {
            // Yields false when the user has no institution with that code or no institution list
            // at all.
            return ProfileManager.Instance.Profile.Institutions?.FirstOrDefault(x => x.InstitutionCode == institutionCode)?.InstitutionRole == Enums.InstitutionRole.Leader;
        }

        private List<long> GetInstProfileIdListIfMyOwnProfile()
        {
            // Decides whether the master data request covers all of the user's institution
            // profiles or only the target.
            bool isMyOwnProfile = ProfileManager.Instance.InstitutionProfileIdList.Any(x => x == InstitutionProfileId);

            return isMyOwnProfile
                ? ProfileManager.Instance.InstitutionProfileIdList
                : new List<long>() { InstitutionProfileId };
        }

        ProfileRecipientViewModel GetProfileFromInstitutionProfileMasterData =>
            InstProfileMasterDataViewModel?.ToProfileRecipientViewModel();

        /// <summary>
        /// The own profile takes its name from ProfileManager instead of the loaded master data;
        /// otherwise the name comes from the converted recipient, or empty when none is loaded.
        /// </summary>
        public string ProfileFullName => OwnProfileClicked
            ? ProfileManager.Instance.FullName
            : GetProfileFromInstitutionProfileMasterData?.FullName ??
              string.Empty;

        /// <summary>
        /// Always wraps in parentheses, giving "()" when no metadata is loaded.
        /// </summary>
        public string ProfileMetadata => "(" + (InstProfileMasterDataViewModel?.Metadata ?? string.Empty) + ")";

        /// <summary>
        /// Requires both the own-profile flag and the loaded profile's permission to edit its
        /// picture.
        /// </summary>
        public bool ShouldShowEditProfileImageButton => OwnProfileClicked && InstProfileMasterDataViewModel?.AllowToShowEditProfilePicture == true;

        public ProfilePictureValidateAndRotatePageViewModel GetProfilePictureValidateAndRotatePageViewModel(IMediaFileViewModel viewModel)
        {
            // Passes whether the loaded master data spans more than one institution for this
            // profile, so it depends on MasterDataViewModel.MasterData having been loaded.
            return new ProfilePictureValidateAndRotatePageViewModel(InstProfileMasterDataViewModel, viewModel, MasterDataViewModel.MasterData.HasMultipleInstitutions(InstProfileMasterDataViewModel));
        }

        /// <summary>
        /// Messaging needs all four: a searched profile, not one of the user's own institution
        /// profiles, write permission, and no blocked communication channels.
        /// </summary>
        public bool CanSendMessageToUser =>
            !OwnProfileClicked &&
            !ProfileManager.Instance.InstitutionProfileIdList.Contains(InstProfileMasterDataViewModel.InstitutionProfileId) &&
            PermissionManager.Instance.CanWriteMessage() &&
            !InstProfileMasterDataViewModel.HasBlockedCommunicationChannels;

        /// <summary>
        /// Inserts the recipient's full name into the translated format, or an empty string when no
        /// profile is loaded.
        /// </summary>
        public string SendMessageAccessibilityText => string.Format("SEND_MESSAGE_TO".Translate(), InstProfileMasterDataViewModel?.ToProfileRecipientViewModel().FullName ?? string.Empty);
    }
}
