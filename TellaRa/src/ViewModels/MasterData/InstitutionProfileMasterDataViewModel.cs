/*
 * Holds one institution profile's master data for display and editing: identity, address, contact
 * details, description, picture and the signed-in user's permissions on them. The computed Show
 * properties combine the signed-in user's role from ProfileManager with this profile's Role,
 * IsEditMode and field contents to decide which fields appear. Contact setters remember the first
 * value they receive in the Original properties and, once ValidationFlag is set, start validation
 * on every change. Deleting the picture asks for confirmation, sends an update with no media id,
 * then refreshes profile information and reloads this profile's picture from master data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.DTOs;
using TellaRa.DTOs.MasterData;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using CommonServiceLocator;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;

namespace TellaRa.ViewModels.MasterData
{
    public class InstitutionProfileMasterDataViewModel : IViewModelValidation
    {
        /// <summary>
        /// Static, so every instance of this view model shares one service manager for picture
        /// updates and master data lookups.
        /// </summary>
        private static readonly MasterDataServiceManager _masterDataServiceManager = new MasterDataServiceManager();

        /// <summary>
        /// Accessibility labels forward to the watermark and label texts of MasterDataViewModel, so
        /// both screens read the same strings.
        /// </summary>
        public static string ACCESSIBILITY_HOME_PHONE => MasterDataViewModel.TEXT_HOME_PHONE_WATERMARK;
        public static string ACCESSIBILITY_WORK_PHONE => MasterDataViewModel.TEXT_WORK_PHONE_WATERMARK;
        public static string ACCESSIBILITY_MOBILE_PHONE => MasterDataViewModel.TEXT_MOBILE_PHONE_WATERMARK;
        public static string ACCESSIBILITY_EMAIL => MasterDataViewModel.TEXT_EXTERNAL_MAIL_WATERMARK;
        public static string ACCESSIBILITY_AULA_EMAIL => MasterDataViewModel.TEXT_AULA_MAIL;
        public static string ACCESSIBILITY_DESCRIPTION => MasterDataViewModel.TEXT_BOARDMEMBER_DESCRIPTION_WATERMARK;

        /// <summary>
        /// While false, the contact setters store values without validating, so the object can be
        /// filled in without raising error popups.
        /// </summary>
        public bool ValidationFlag;
        public bool IsEditMode { get; set; }

        public long ProfileId { get; set; }
        public PortalRole Role { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string InstitutionName { get; set; }
        public Address Address { get; set; }
        public MainGroup MainGroup { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Metadata { get; set; }

        public bool ShowPrivatePhoneNumbers
        {
            get
            {
                // A guardian or child viewer sees private numbers on any profile whose id is in
                // their own InstitutionProfileIds.
                if (ProfileManager.Instance.IsGuardian() || ProfileManager.Instance.IsChild())
                {
                    if (ProfileManager.Instance.Profile.InstitutionProfileIds.Contains(InstitutionProfileId))
                        return true;
                }
                // Otherwise private numbers are hidden only on employee profiles, e.g. a guardian
                // viewing a staff profile they are not linked to gets false here.
                return Role != PortalRole.Employee;
            }
        }
        public bool ShowInternalEmail => !string.IsNullOrEmpty(AulaEmail);
        /// <summary>
        /// In edit mode the field is shown even when empty so a value can be entered.
        /// </summary>
        public bool ShowExternalEmail => IsEditMode || !StringUtils.IsNullOrEmpty(ExternalEmail);
        public bool ShowHomePhoneNumber => ShowPrivatePhoneNumbers && (IsEditMode || !StringUtils.IsNullOrEmpty(HomePhoneNumber));
        public bool ShowMobilePhoneNumber => ShowPrivatePhoneNumbers && (IsEditMode || !StringUtils.IsNullOrEmpty(MobilePhoneNumber));
        public bool ShowWorkPhoneNumber
        {
            get
            {
                // Work numbers appear only if there is a value or the screen is in edit mode, and
                // then only for the role pairs below.
                var showValues = IsEditMode || !StringUtils.IsNullOrEmpty(WorkPhoneNumber);

                if(ProfileManager.Instance.IsEmployee())
                {
                    // An employee viewer sees work numbers on employee and guardian profiles but
                    // not on child profiles.
                    return showValues && (Role == PortalRole.Employee || Role == PortalRole.Guardian);
                }
                if(ProfileManager.Instance.IsGuardian())
                {
                    return showValues && Role == PortalRole.Guardian;
                }

                // Any viewer who is neither employee nor guardian never sees work numbers.
                return false;
            }
        }

        /// <summary>
        /// Gives postal code and district joined by a space, e.g. code 1234 and district Town yield
        /// "1234 Town"; with no Address it is empty.
        /// </summary>
        public string PostalCodeString => Address != null ? $"{Address.PostalCode} {Address?.PostalDistrict}" : string.Empty;

        public bool? IsPrimary { get; set; }
        public ProfilePictureDto ProfilePicture { get; set; }
        public string AulaEmail { get; set; }
        public InstitutionRole? InstitutionRole { get; set; }
        public List<InstitutionProfileMasterDataViewModel> Relations { get; set; }

        private string _birthday { get; set; }
        public DateTime? LastActivity { get; set; }
        public string InstitutionCode { get; set; }

        /// <summary>
        /// The Original values hold the first value each field received, with null turned into "",
        /// so they keep the starting state while the live properties change.
        /// </summary>
        public string OriginalMobilePhoneNumber { get; set; }
        public string OriginalHomePhoneNumber { get; set; }
        public string OriginalWorkPhoneNumber { get; set; }
        public string OriginalExternalEmail { get; set; }
        public string OriginalDescription { get; set; }

        public bool? IsInternalProfilePicture { get; set; }

        public bool? HasCustody { get; set; }

        public int? AccessLevel { get; set; }
        public bool Alias { get; set; }

        public string relation { get; set; }

        public bool CurrentUserCanViewContactInformation { get; set; }
        public bool CurrentUserCanSeeProfileDescription { get; set; }
        public bool CurrentUserCanDeleteProfilePicture { get; set; }
        public bool CurrentUserCanEditProfileDescription { get; set; }
        public bool CurrentUserCanEditContactInformation { get; set; }
        public bool CurrentUserCanEditProfilePicture { get; set; }
        public bool HasBlockedCommunicationChannels { get; set; }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, CurrentUserCanEditProfileDescription alone
        /// makes this true, even in edit mode or with an empty description.
        /// </summary>
        public bool ShouldShowProfileDescription => !IsEditMode && !string.IsNullOrEmpty(InstitutionProfileDescriptions) && (CurrentUserCanSeeProfileDescription)
                || CurrentUserCanEditProfileDescription;

        public bool AllowToShowEditProfilePicture => CurrentUserCanEditProfilePicture;

        /// <summary>
        /// Reads the communication block of the signed-in user's own institution profile, not of
        /// the profile shown here.
        /// </summary>
        public bool HasBlockedCommunication => ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;

        public InstitutionProfileMasterDataViewModel() { }

        public ProfileRecipientViewModel ToProfileRecipientViewModel()
        {
            var recipient = new ProfileRecipientViewModel(
                entityName: FullName,
                role: Role,
                profileId: ProfileId,
                institutionProfileId: InstitutionProfileId,
                institutionCode: InstitutionCode,
                alias: Alias,
                metadata: Metadata);

            return recipient;
        }

        /// <summary>
        /// Builds a new ProfileRecipientViewModel on every read to take its DisplayName.
        /// </summary>
        public string DisplayNameText => ToProfileRecipientViewModel().DisplayName;

        private string _mobilePhoneNumber { get; set; }

        [PhoneNumber(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_NUMBER_ONLY")]
        public string MobilePhoneNumber
        {
            get => _mobilePhoneNumber;
            set
            {
                _mobilePhoneNumber = value;

                // Only the first assignment fills the original value; setting null first stores
                // "", which is not null, so later edits leave it alone.
                if (OriginalMobilePhoneNumber == null)
                    OriginalMobilePhoneNumber = value ?? "";

                // Runs after the new value is stored so the validator sees the current field
                // contents.
                MasterDataValidate();
            }
        }

        private string _homePhoneNumber { get; set; }

        [PhoneNumber(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_NUMBER_ONLY")]
        public string HomePhoneNumber
        {
            get => _homePhoneNumber;
            set
            {
                _homePhoneNumber = value;
                if (OriginalHomePhoneNumber == null)
                    OriginalHomePhoneNumber = value ?? "";
                MasterDataValidate();
            }
        }

        private string _workPhoneNumber { get; set; }

        [PhoneNumber(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_NUMBER_ONLY")]
        public string WorkPhoneNumber
        {
            get => _workPhoneNumber;
            set
            {
                _workPhoneNumber = value;
                if (OriginalWorkPhoneNumber == null)
                    OriginalWorkPhoneNumber = value ?? "";
                MasterDataValidate();
            }
        }

        private string _externalEmail { get; set; }

        /// <summary>
        /// Serialized and deserialized under the JSON name "email".
        /// </summary>
        [Email(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_EMAIL_ONLY")]
        [JsonProperty("email")]
        public string ExternalEmail
        {
            get => _externalEmail;
            set
            {
                _externalEmail = value;
                if (OriginalExternalEmail == null)
                    OriginalExternalEmail = value ?? "";
                MasterDataValidate();
            }
        }

        private string _institutionProfileDescription { get; set; }

        public string InstitutionProfileDescriptions
        {
            get => _institutionProfileDescription;

            set
            {
                _institutionProfileDescription = value;
                // Same first-value capture as the contact setters, but this setter never triggers
                // validation.
                if (OriginalDescription == null)
                    OriginalDescription = value ?? "";
            }
        }

        /// <summary>
        /// Mapped to the JSON name "id", so the payload's id fills the institution profile id
        /// rather than ProfileId.
        /// </summary>
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }

        public bool IsEmployee => Role == PortalRole.Employee;
        public bool IsGuardian => Role == PortalRole.Guardian;

        /// <summary>
        /// Any role other than employee or guardian counts as a child.
        /// </summary>
        public bool IsChild => !IsEmployee && !IsGuardian;

        public string Birthday
        {
            get =>
                !string.IsNullOrEmpty(_birthday) && DateTime.TryParseExact(_birthday, DateUtils.LongMonthDateYearFormat,
                    CultureInfo.CurrentCulture, DateTimeStyles.None, out var birthdate)
                    ? DateUtils.GetDateAndYear(birthdate)
                    : string.Empty;

            set => _birthday = value;
        }

        public bool ShowBirthday => CurrentUserCanViewContactInformation && !StringUtils.IsNullOrEmpty(Birthday);

        public bool CanSeeRelation => !string.IsNullOrEmpty(relation);

        public string StreetName => Address?.Street ?? string.Empty;

        public string AccessibilityAddress
        {
            get
            {
                // Parts are joined with " , " even when empty, so a profile with no address still
                // yields separators between the name and birthday.
                var accessibilityAddress = new StringBuilder(DisplayNameText);
                accessibilityAddress.Append(" , ");
                accessibilityAddress.Append(StreetName);
                accessibilityAddress.Append(" , ");
                accessibilityAddress.Append(PostalCodeString);
                accessibilityAddress.Append(" , ");
                accessibilityAddress.Append(Birthday);
                return accessibilityAddress.ToString();
            }
        }

        public string FullAddressString => $"{StreetName}, {PostalCodeString}";
        public string RelationText => $"{MasterDataViewModel.TEXT_RELATION} {relation}";

        public ImageViewModel GetImageViewModel(bool isForOnboarding = false)
        {
            var imageViewModel = new ImageViewModel
            {
                ThumbnailSize = isForOnboarding ? ThumbnailSizeEnum.Medium : ThumbnailSizeEnum.Small,
                InitialColorType = ImageViewModel.InitialColorTypeEnum.DarkBaseBackground
            };
            imageViewModel.InitUser(ProfileId, Role, $"{FirstName} {LastName}", ShortName, ProfilePicture, InstitutionProfileId);

            return imageViewModel;
        }

        /// <summary>
        /// Declared async void, so setters start validation without waiting for it and the caller
        /// cannot observe its completion or exceptions.
        /// </summary>
        public async void MasterDataValidate()
        {
            if (ValidationFlag)
            {
                await ValidatorManager.Validate(this, showInErrorPopup: true);
            }
        }

        #region profile picture

        public async Task<bool> DeletePicture()
        {
            // Returns false right away when the user does not confirm, leaving the picture
            // untouched.
            var isDeleteClicked = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(DeletePictureDialog);
            if (!isDeleteClicked)
                return false;

            // A null MediaId in the update request is how the picture is removed.
            var isSucceeded = await _masterDataServiceManager.UpdateProfilePicture(new UpdateProfilePictureRequestModel
            {
                InstitutionProfileId = InstitutionProfileId,
                MediaId = null
            });
            // A null result from UpdateProfilePicture is the case handled as success: profile
            // information is refreshed and the picture reloaded before returning true; any other
            // result returns false.
            if (isSucceeded == null)
            {
                await ProfileServiceManager.Instance.UpdateAllProfileInformation();
                await BindProfilePictureFromGetMasterData();

                return true;
            }

            return false;
        }

        private async Task BindProfilePictureFromGetMasterData()
        {
            // Requests master data for just this institution profile, outside administration mode.
            var result = await _masterDataServiceManager.GetProfileMasterData(new ProfileMasterDataArgument()
            {
                FromAdministration = false,
                InstProfileIds = new List<long> { InstitutionProfileId }
            }, false);
            
            // Takes the first returned profile's picture; if the result, its profile list or the
            // first profile is missing, ProfilePicture becomes null.
            ProfilePicture = result?.InstitutionProfiles?.FirstOrDefault()?.ProfilePicture;
        }

        private ConfirmBoxTexts DeletePictureDialog
        {
            get
            {
                var dialogTexts = new ConfirmBoxTexts
                {
                    Description = "PROFILE_PICTURE_DELETING_CONFIRMATION_TEXT".Translate(),
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    IsHtmlText = true
                };

                return dialogTexts;
            }
        }

        /// <summary>
        /// Shows an informational dialog about blocked communication and returns what the dialog
        /// service reports for the OK button.
        /// </summary>
        public async Task<bool> ShowDialogUserHasBlockedCommunication()
        {
            var isClicked = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                "REPORT_BLOCK_COMMUNICATION_TITLE".Translate(),
                "PROFILE_BLOCK_COMMUNICATION_PROFILE_PICTURE".Translate(),
                "MOBILE_ERROR_TEXT_MISSING_OK".Translate());

            return isClicked;
        }

        #endregion

        #region Private Info

        /// <summary>
        /// Depends only on the signed-in user being an employee with custody view permission, not
        /// on this profile's data.
        /// </summary>
        public bool StaffCanSeeCustody => ProfileManager.Instance.IsEmployee() && PermissionManager.Instance.CanViewCustody();

        /// <summary>
        /// A missing custody value counts as no custody.
        /// </summary>
        public bool PrivateCanSeeCustody => HasCustody.HasValue && HasCustody.Value;
        #endregion

        #region UserConsent
        /// <summary>
        /// Starts as true, so contact information counts as consented until something sets it to
        /// false.
        /// </summary>
        public bool UserHasGivenConsentToShowContactInformation { get; set; } = true;
        #endregion

        #region ValidationManager

        /// <summary>
        /// Each instance gets its own validation manager, created once and never replaced.
        /// </summary>
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        #endregion
    }

    /// <summary>
    /// Wraps a single institution profile view model under the InstitutionProfile property.
    /// </summary>
    public class MasterDataChildViewModel
    {
        public InstitutionProfileMasterDataViewModel InstitutionProfile { get; set; }
    }
}
