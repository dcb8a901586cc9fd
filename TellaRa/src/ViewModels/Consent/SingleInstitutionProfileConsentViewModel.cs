/*
 * Groups the consent responses of one institution profile and drives its "all on" and "all off"
 * toggles. Each getter judges a response by its pending answer, falling back to the saved one,
 * against one of two answer lists. Setting a toggle to true writes a new pending answer into every
 * active, visible response, and that pending answer then decides the getters' result. Because of
 * the two separate lists, mixed answers make both getters false, and an empty response list makes
 * both true.
 */
using TellaRa.Enums.Consents;
using TellaRa.Models.ProfileModels;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Plugins.ControlValidationManager;
using I18NPortable;

namespace TellaRa.ViewModels.Consent
{
    public class SingleInstitutionProfileConsentViewModel : IViewModelValidation
    {
        /// <summary>
        /// Answers that make IsAllOn false. Accepted and Institution are absent, so either one
        /// counts as fully on.
        /// </summary>
        private readonly List<ConsentAnswerEnum> notAcceptedStrings = new()
        {
            ConsentAnswerEnum.Declined, ConsentAnswerEnum.Class, ConsentAnswerEnum.Year, ConsentAnswerEnum.NotAtAll
        };

        /// <summary>
        /// Answers that make IsAllOff false. Only Declined and NotAtAll count as fully off.
        /// </summary>
        private readonly List<ConsentAnswerEnum> notDeclinedStrings = new()
        {
            ConsentAnswerEnum.Accepted, ConsentAnswerEnum.Class, ConsentAnswerEnum.Year, ConsentAnswerEnum.Institution
        };

        public InstitutionProfileConsent InstitutionProfile { get; set; }

        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        [AulaInnerValidation(ShowErrorMessagesInPopup = false)]
        public List<SingleConsentResponseViewModel> ConsentResponsesViewModel { get; set; }

        public static string ACCESS_CHOSE_ALL_BTN => "ACCESS_CHOOSE_ALL_TEXT".Translate();

        public bool IsAllOn
        {
            get
            {
                // While any response is pending, saved answers are ignored: every response must
                // already have a pending answer, and none of those may appear in the list.
                if (ConsentResponsesViewModel.Any(x => x.ConsentResponseStatus == Status.Pending))
                {
                    return !ConsentResponsesViewModel.Any(x => x.NewConsentResponseAnswer == null) &&
                           !ConsentResponsesViewModel.Any(x =>
                               notAcceptedStrings.Contains(x.NewConsentResponseAnswer ?? ConsentAnswerEnum.Year));
                }
                // A pending answer overrides the saved one, so a saved Year with a pending
                // Institution counts as on.
                return !ConsentResponsesViewModel.Any(x =>
                    notAcceptedStrings.Contains(x.NewConsentResponseAnswer ?? x.ConsentResponseAnswer));
            }

            set
            {
                // Setting false does nothing; the getter simply reflects the answers that are set.
                if (!value)
                {
                    return;
                }

                foreach (var consentResponseViewModel in ConsentResponsesViewModel)
                {
                    // Deactive responses are skipped, as are responses whose IsShown is explicitly
                    // false. A null IsShown counts as shown.
                    if (consentResponseViewModel.ConsentResponseStatus != Status.Deactive &&
                        consentResponseViewModel.IsShown is not false)
                    {
                        // Accepted is used when it is allowed; otherwise GetAcceptAllAnswer
                        // supplies the broadest allowed level.
                        consentResponseViewModel.NewConsentResponseAnswer =
                            consentResponseViewModel.AllowedAnswers.Contains(ConsentAnswerEnum.Accepted)
                                ? ConsentAnswerEnum.Accepted
                                : consentResponseViewModel.GetAcceptAllAnswer();
                    }
                }
            }
        }

        public bool IsAllOff
        {
            get
            {
                if (ConsentResponsesViewModel.Any(x => x.ConsentResponseStatus == Status.Pending))
                {
                    return !ConsentResponsesViewModel.Any(x => x.NewConsentResponseAnswer == null) &&
                           !ConsentResponsesViewModel.Any(x =>
                               notDeclinedStrings.Contains(x.NewConsentResponseAnswer ?? ConsentAnswerEnum.Year));
                }
                return !ConsentResponsesViewModel.Any(x =>
                    notDeclinedStrings.Contains(x.NewConsentResponseAnswer ?? x.ConsentResponseAnswer));
            }

            set
            {
                if (!value)
                {
                    return;
                }

                foreach (var consentResponseViewModel in ConsentResponsesViewModel)
                {
                    if (consentResponseViewModel.ConsentResponseStatus != Status.Deactive &&
                        consentResponseViewModel.IsShown is not false)
                    {
                        // Declined is used when it is allowed, and NotAtAll otherwise.
                        consentResponseViewModel.NewConsentResponseAnswer =
                            consentResponseViewModel.AllowedAnswers.Contains(ConsentAnswerEnum.Declined)
                                ? ConsentAnswerEnum.Declined
                                : ConsentAnswerEnum.NotAtAll;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the image from the profile passed in, not from the InstitutionProfile property.
        /// </summary>
        public ImageViewModel GetImageViewModels(InstitutionProfileConsent institutionProfile)
        {
            return new ImageViewModel(institutionProfile);
        }
    }
}
