/*
 * Wraps one contact list result row for display. The constructor builds a
 * ProfileRecipientViewModel from the row, which supplies the name and picture. Birthday and other
 * extra details are exposed only when AllowToShowInfo holds, meaning the contact has consented and
 * the current user may view them; otherwise a translated explanation can be shown in a dialog.
 */
using System.Diagnostics.CodeAnalysis;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.ProfileModels.Contact;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;
using System;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Search;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListSimpleItemViewModel
    {
        /// <summary>
        /// True only when info may be shown but there is no birthday text. When info is hidden,
        /// this stays false.
        /// </summary>
        public bool HideBirthdayLabel => AllowToShowInfo && string.IsNullOrEmpty(BirthdayText);

        public ContactListInstitutionProfileResultModel InstitutionProfile { get; }
        public ProfileRecipientViewModel ProfileViewModel { get; }
        public long? GroupHomeId { get; set; }

        public ContactListSimpleItemViewModel(ContactListInstitutionProfileResultModel profile)
        {
            InstitutionProfile = profile;
            GroupHomeId = profile.GroupHomeId;
            
            AulaFileContent photo = null;
            // ProfilePictureUrl is preferred over ProfilePicture.Url. If both are empty, photo
            // stays null and is still wrapped in the download arguments.
            if (!string.IsNullOrEmpty(profile.ProfilePictureUrl))
            {
                photo = new AulaFileContent { Url = profile.ProfilePictureUrl };
            }
            else if (!string.IsNullOrEmpty(profile.ProfilePicture?.Url))
            {
                photo = new AulaFileContent { Url = profile.ProfilePicture.Url };
            }

            // Rows belonging to a group home get no institution profile id.
            var userId = GroupHomeId.HasValue ? null : profile.InstitutionProfileId as long?;
            
           
            // The role is always Guardian and the relation always Others, whatever the row
            // describes.
            ProfileViewModel = new ProfileRecipientViewModel(null, 
                entityName: profile.FullName,
                institutionCode: profile.InstitutionCode, 
                institutionName: profile.InstitutionName, 
                userRelations: null, 
                role: PortalRole.Guardian,
                profileId: profile.ProfileId,
                institutionProfileId: userId, 
                shortName: profile.ShortName, 
                firstName: profile.FirstName, 
                UserRelationType.Others,
                profilePicture: new DownloadFileFromAulaArguments(photo), 
                alias: profile.Alias,
                null, null, null,
                profile.Metadata);
        }
        
        /// <summary>
        /// Appends the main group in parentheses when present. For example, display name "Anna"
        /// with main group "3A" gives "Anna (3A)".
        /// </summary>
        public string Text
        {
            get
            {
                var mainGroupText = string.Empty;
                
                if (!string.IsNullOrEmpty(InstitutionProfile.MainGroup))
                    mainGroupText += " (" + InstitutionProfile.MainGroup + ")";

                return ProfileViewModel.DisplayName + mainGroupText;
            }
        }

        /// <summary>
        /// Empty when there is no birthday. Otherwise it is the translated label, then " d. ", then
        /// the date from DateUtils.GetDateAndYear.
        /// </summary>
        public string BirthdayText
        {
             get
             {
                 var result = string.Empty;
                 if (InstitutionProfile.Birthday.HasValue)
                     result = "CONTACT_LIST_SORT_BIRTHDAY".Translate() +
                              " d. " + DateUtils.GetDateAndYear(InstitutionProfile.Birthday.Value);
                 return result;
             }
        }

        public async Task ShowCannotShowContactInfoAsync()
        {
            var texts = new ConfirmBoxTexts
            {
                Description = CannotShowContactInformationText
            };
            
            // The dialog service is resolved through the service locator at call time.
            var snackbarService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            await snackbarService.Show(texts);
        }
        
        /// <summary>
        /// The property pattern is false when InstitutionProfile is null or when either flag is not
        /// true.
        /// </summary>
        public bool AllowToShowInfo =>
            InstitutionProfile is
            { 
                UserHasGivenConsentToShowContactInformation: true, 
                CurrentUserCanViewContactInformation: true 
            };

        public string CannotShowContactInformationText
        {
            get
            {
                var firstName = ProfileViewModel.FirstName;
                
                // Forms a possessive by adding "s" unless the name already ends in lowercase "s".
                // "Peter" becomes "Peters", while "Jens" stays unchanged.
                if (!firstName.EndsWith("s"))
                    firstName += "s";
                
                return string.Format("CONTACT_LIST_NO_CONSENT_TEXT".Translate(), firstName);
            }
        }
        
        /// <summary>
        /// Empty unless info may be shown. When it may, this is the birthday text, which can itself
        /// be empty.
        /// </summary>
        public string AdditionalInfo
        {
            get
            {
                if (!AllowToShowInfo)
                    return string.Empty;

                
                return  BirthdayText;
            }
        }
    }
}
