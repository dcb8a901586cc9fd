/*
 * Backs the consent sharing screens, loading, checking and saving one consent view model per
 * institution profile through a ConsentServiceManager. LoadConsents picks the source: another
 * profile's consents once SetOtherProfileId has been called, otherwise the current user's own;
 * LoadConsentsForOnboarding is a third source. Each load replaces InstitutionProfileConsents,
 * returns null if the service returned null and false if the list is empty, and otherwise sorts
 * each profile's responses and marks them shown. ValidateData depends on that shown flag, and
 * SaveChanges posts the same list back.
 */
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.Singleton;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.ServiceManagers;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Consent
{
    public class ConsentViewModel : IViewModelValidation
    {
        public bool EditMode = false;

        public TellaRa.ServiceManagers.ConsentServiceManager _consentServiceManager;
        private long? _otherProfileId;

        /// <summary>
        /// These are expression-bodied, so every read translates again and follows the current
        /// language.
        /// </summary>
        public static string TEXT_ALL => "ALL".Translate() + ":";
        public static string TEXT_TITLE => "SHARING_INFORMATION".Translate().ToUpper();
        public static string TEXT_CONSENT_ON => "CONSENT_ON".Translate();
        public static string TEXT_CONSENT_OFF => "CONSENT_OFF".Translate();
        public static string TEXT_OPTION_INSTITUTION => "COMPLEX_CONSENT_INSTITUTION".Translate();
        public static string TEXT_OPTION_CLASS => "COMPLEX_CONSENT_CLASS_OR_STUE".Translate();
        public static string TEXT_OPTION_YEAR => "COMPLEX_CONSENT_YEAR_AND_SFO".Translate();
        public static string TEXT_EDIT_BUTTON => "BUTTON_EDIT".Translate();
        public static string TEXT_CANCEL_BACK_BTN => "CANCEL".Translate().ToUpper();
        public static string TEXT_SAVE_BUTTON => "BUTTON_SAVE".Translate().ToUpper();
        public static string TEXT_YES_NO_BUTTON => "BUTTON_YES".Translate().ToUpper();
        public static string TEXT_OK_BUTTON => "CONFIRMBOX_OK_BTN".Translate();
        public static string TEXT_STEP_UP_WARNING => "CONSENT_STEP_UP_WARNING".Translate();
        public static string TEXT_WARNING_TITLE => "CONSENT_WARNING_TITLE".Translate();
        public static string TEXT_WARNING_CANCEL_LINE_1 => "CONSENT_CANCEL_MODAL_TEXT1".Translate();
        public static string TEXT_WARNING_CALCEL_LINE_2 => "CONSENT_CANCEL_MODAL_TEXT2".Translate();
        public static string TEXT_WARNING_ANSWER_NEEDED => "ONBOARDING_WARNING_ANSWER_INFO_NEEDED".Translate();
        public static string TEXT_ONBOARDING_TITLE => "SHARING_CONTACT_INFORMATION".Translate();
        public static string TEXT_ONBOARDING_DESCRIPTION => "STEP_DESCRIPTION_CONSENT".Translate();
        
        
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();
        
        [AulaInnerValidation(ShowErrorMessagesInPopup = false)]
        public List<SingleInstitutionProfileConsentViewModel> InstitutionProfileConsents { get; set; }
        public static string ACCESS_ALL_BUTTON_TEXT => "ACCESS_ALL_CONSENTS".Translate();


        /// <summary>
        /// The unit-test constructor below leaves the service manager unset. Tests must assign the
        /// public _consentServiceManager field before calling any load or save method.
        /// </summary>
        public ConsentViewModel()
        {
            this._consentServiceManager = new ConsentServiceManager();
        }
        public ConsentViewModel(bool ThisIsForUniTest)
        {
            // til unit test
        }
        public void SetOtherProfileId(long otherProfileId)
        {
            _otherProfileId = otherProfileId;
        }

        /// <summary>
        /// Editing is offered only for the user's own consents, meaning no other profile id has
        /// been set.
        /// </summary>
        public bool AllowToEdit => _otherProfileId == null;

        /// <summary>
        /// Returns null when the service gives null, false when it gives an empty list, and
        /// otherwise sorts the list and marks every response shown before returning.
        /// </summary>
        public async Task<bool?> LoadMyOwnConsents()
        {
            this.InstitutionProfileConsents = await this._consentServiceManager.GetConsents();
            if (this.InstitutionProfileConsents == null)
            {
                return null;
            }
            if (this.InstitutionProfileConsents.Any() == false)
            {
                return false;
            }

            this.SortConsents();
            this.UpdateShownConsents();
            return this.InstitutionProfileConsents.Any();
        }
        
        /// <summary>
        /// The id set by SetOtherProfileId takes precedence over the user's own consents.
        /// </summary>
        public async Task<bool?> LoadConsents()
        {
            if (_otherProfileId != null)
                return await LoadByIdConsents((long) _otherProfileId);

            return await LoadMyOwnConsents();
        }

        protected async Task<bool?> LoadByIdConsents(long InstitutionProfileId)
        {
            this.InstitutionProfileConsents = await this._consentServiceManager.GetConsentsById(InstitutionProfileId);
            if (this.InstitutionProfileConsents == null)
            {
                return null;
            }
            if (this.InstitutionProfileConsents.Any() == false)
            {
                return false;
            }

            this.SortConsents();
            this.UpdateShownConsents();
            return true;
        }

        /// <summary>
        /// Returns false when no profile has at least one response. It then drops the profiles with
        /// empty response lists. For example, profiles with 2, 0 and 1 responses leave two entries.
        /// </summary>
        public async Task<bool?> LoadConsentsForOnboarding()
        {
            this.InstitutionProfileConsents = await this._consentServiceManager.GetConsentsForOnboarding();
            if (this.InstitutionProfileConsents == null)
            {
                return null;
            }

            if (this.InstitutionProfileConsents.Any() == false ||
                this.InstitutionProfileConsents.Any(x => x.ConsentResponsesViewModel?.Any() == true) == false)
            {
                return false;
            }

            this.InstitutionProfileConsents.RemoveAll(x => !x.ConsentResponsesViewModel.Any());

            this.SortConsents();
            this.UpdateShownConsents();

            return true;
        }

        /// <summary>
        /// Each response list is replaced by a new list ordered by ViewOrder. OrderBy is stable, so
        /// equal ViewOrder values keep the service's order.
        /// </summary>
        public void SortConsents()
        {
            foreach (var institutionProfile in this.InstitutionProfileConsents)
            {
                institutionProfile.ConsentResponsesViewModel = institutionProfile
                    .ConsentResponsesViewModel
                    .OrderBy(x => x.ViewOrder)
                    .ToList();
            }
        }

        /// <summary>
        /// ValidateData counts unanswered responses only when IsShown is true, so this must run
        /// after every load.
        /// </summary>
        public void UpdateShownConsents()
        {
            foreach (var profile in this.InstitutionProfileConsents)
            {
                foreach (var consent in profile.ConsentResponsesViewModel)
                {
                    consent.IsShown = true;
                }
            }
        }

        /// <summary>
        /// An empty list returns false without calling the service. isOnboarding is passed through
        /// unchanged.
        /// </summary>
        public async Task<bool> SaveChanges(bool isOnboarding = false)
        {
            if (this.InstitutionProfileConsents.Any() == false)
            {
                return false;
            }
            return await this._consentServiceManager.PostConsents(this.InstitutionProfileConsents, isOnboarding);
        }

        /// <summary>
        /// Editing requires the current profile from the ProfileManager singleton to be stepped up.
        /// </summary>
        public bool DoesUserFulfillEditAccessRequirements()
        {
            var profile = ProfileManager.Instance.Profile;
            
            return profile.IsSteppedUp;
        }

        /// <summary>
        /// Any shown response whose NewConsentResponseAnswer is null counts as an error, and so
        /// does a null list. ValidationFlag is set on every response before
        /// ValidatorManager.Validate runs over this view model. The returned box shows the
        /// answer-needed warning only when errors is true.
        /// </summary>
        public async Task<ConfirmBoxTexts> ValidateData()
        {
            bool errors = this.InstitutionProfileConsents?.Any(x => x.ConsentResponsesViewModel.Any(c => c.NewConsentResponseAnswer == null && c.IsShown == true)) ?? true;
            foreach (var institutionProfile in this.InstitutionProfileConsents)
            {
                foreach (var response in institutionProfile.ConsentResponsesViewModel)
                {
                    response.ValidationFlag = true;
                }
            }

            await ValidatorManager.Validate(this);
            return new ConfirmBoxTexts() { Description = errors ? TEXT_WARNING_ANSWER_NEEDED : "", ShowConfirmBox = errors };
        }

        /// <summary>
        /// Builds one image view model per institution profile, in list order.
        /// </summary>
        public List<ImageViewModel> GetImageViewModels()
        {
            var imageViewmodels = new List<ImageViewModel>();
            foreach (var profile in InstitutionProfileConsents)
            {
                var imageViewModel = new ImageViewModel(profile.InstitutionProfile);
                imageViewmodels.Add(imageViewModel);
            }

            return imageViewmodels;
        }
    }
}
