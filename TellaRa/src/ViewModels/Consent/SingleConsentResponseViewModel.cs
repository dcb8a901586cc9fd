/*
 * Holds one consent answer and its pending replacement, and keeps the nullable switch flags in
 * step with whichever answer is current. ConsentResponseAnswer keeps the saved answer and
 * NewConsentResponseAnswer the user's choice; both setters route through
 * SetSwitchesCheckedFromConsentAnswer. The three switch handlers turn a toggle into an answer one
 * level up or down, then GetAvailableConsentAnswer moves it onto an answer that AllowedAnswers
 * permits. AllowedAnswers also decides which large switches show and what "accept all" picks.
 */
using TellaRa.Configuration;
using I18NPortable;
using TellaRa.Enums.Consents;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Plugins.ControlValidationManager;

namespace TellaRa.ViewModels.Consent
{
    public partial class SingleConsentResponseViewModel : IViewModelValidation
    {
        private ConsentAnswerEnum _consentResponseAnswer;
        private ConsentAnswerEnum? _newConsentResponseAnswer;

        public int Id { get; set; }
        public int ConsentId { get; set; }
        public string ConsentDescription { get; set; }
        public Status ConsentResponseStatus { get; set; }
        public bool Editable { get; set; }
        public int? ViewOnlyDependency { get; set; }
        public int ViewOrder { get; set; }
        public bool? SwitcherOnOrOff { get; set; }
        public bool? IsShown { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        [Required(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool? SmallConsentSwitch { get; set; }
        [Required(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool? FirstLargeConsentSwitch { get; set; }
        [Required(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool? SecondLargeConsentSwitch { get; set; }
        [Required(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool? ThirdLargeConsentSwitch { get; set; }

        /// <summary>
        /// A null AllowedAnswers is treated as empty. The result is true only when exactly Accepted
        /// and Declined are listed, in either order, so [Accepted, Declined, NotAtAll] gives false.
        /// </summary>
        public bool IsAcceptDeclineConsent => (AllowedAnswers ?? Array.Empty<ConsentAnswerEnum>())
            .SequenceEqual(new[] { ConsentAnswerEnum.Accepted, ConsentAnswerEnum.Declined }) ||
                                              (AllowedAnswers ?? Array.Empty<ConsentAnswerEnum>())
                                              .SequenceEqual(new[] { ConsentAnswerEnum.Declined, ConsentAnswerEnum.Accepted });
        /// <summary>
        /// Each large switch is shown only when its level is allowed: the first for Class, the
        /// second for Year and the third for Institution.
        /// </summary>
        public bool ShouldShowFirstLargeConsentSwitch => AllowedAnswers.Contains(ConsentAnswerEnum.Class);
        public bool ShouldShowSecondLargeConsentSwitch => AllowedAnswers.Contains(ConsentAnswerEnum.Year);
        public bool ShouldShowThirdLargeConsentSwitch => AllowedAnswers.Contains(ConsentAnswerEnum.Institution);

        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        public static string ACCESS_HELP_BTN => "HELP_GUIDE_HELP_ACCESS".Translate();
        public static string ACCESS_GO_TO_HELP_PAGE => "ACCESS_GO_TO_HELP_PAGE".Translate();

        public ConsentAnswerEnum ConsentResponseAnswer
        {
            get => _consentResponseAnswer;
            set
            {
                // The NewConsentResponseAnswer setter will set the switches to match that, however it also checks the current ConsentResponseAnswer,
                // and sets the switches to match that, if it is different. This will overwrite the results of the NewConsentResponseAnswer setter,
                // hence the need to check.
                if (NewConsentResponseAnswer == null && ConsentResponseStatus != Status.Pending)
                {
                    SetSwitchesCheckedFromConsentAnswer(value);
                }

                _consentResponseAnswer = value;
            }
        }

        public ConsentAnswerEnum? NewConsentResponseAnswer
        {
            get => _newConsentResponseAnswer;
            set
            {
                // Clearing the pending answer with null puts the switches back to the saved
                // answer. The switches are updated before the field is stored, so during that call
                // the old pending value is still visible.
                SetSwitchesCheckedFromConsentAnswer(value ?? ConsentResponseAnswer);
                _newConsentResponseAnswer = value;
            }
        }

        /// <summary>
        /// Turning a level off steps one level stricter: Institution off gives Year, Year off gives
        /// Class, and Class off gives NotAtAll.
        /// </summary>
        public void InstitutionSwitchChanged(bool isOn)
        {
            NewConsentResponseAnswer = GetAvailableConsentAnswer(isOn
                ? ConsentAnswerEnum.Institution
                : ConsentAnswerEnum.Year);
        }

        public void YearSwitchChanged(bool isOn)
        {
            NewConsentResponseAnswer = GetAvailableConsentAnswer(isOn
                ? ConsentAnswerEnum.Year
                : ConsentAnswerEnum.Class);
        }

        public void ClassSwitchChanged(bool isOn)
        {
            NewConsentResponseAnswer = GetAvailableConsentAnswer(isOn
                ? ConsentAnswerEnum.Class
                : ConsentAnswerEnum.NotAtAll);
        }

        /// <summary>
        /// The default answer is returned as is. An answer that AllowedAnswers lacks is replaced by
        /// the next stricter answer, which is returned if allowed; otherwise the step repeats from
        /// there. Accept/decline consents skip this, so the requested answer comes back unchanged
        /// even when it is not listed.
        /// </summary>
        private ConsentAnswerEnum GetAvailableConsentAnswer(ConsentAnswerEnum consentAnswerEnum)
        {
            if (consentAnswerEnum == ConsentAnswerEnumHelper.DefaultConsentAnswerEnum)
            {
                return consentAnswerEnum;
            }

            if (!AllowedAnswers.Contains(consentAnswerEnum) && !IsAcceptDeclineConsent)
            {
                var newConsentAnswerEnum = consentAnswerEnum.GetNextConsentAnswerThatIsMoreStrict();
                if (!AllowedAnswers.Contains(newConsentAnswerEnum))
                {
                    return GetAvailableConsentAnswer(newConsentAnswerEnum);
                }

                return newConsentAnswerEnum;
            }

            return consentAnswerEnum;
        }

        /// <summary>
        /// Accept/decline consents get Accepted. Other consents get the broadest allowed level,
        /// tried in the order Institution, Year, Class, and fall back to Accepted when none of
        /// these is listed.
        /// </summary>
        public ConsentAnswerEnum GetAcceptAllAnswer()
        {
            if (IsAcceptDeclineConsent)
            {
                return ConsentAnswerEnum.Accepted;
            }

            if (AllowedAnswers.Contains(ConsentAnswerEnum.Institution)) { return ConsentAnswerEnum.Institution; }
            if (AllowedAnswers.Contains(ConsentAnswerEnum.Year)) { return ConsentAnswerEnum.Year; }
            if (AllowedAnswers.Contains(ConsentAnswerEnum.Class)) { return ConsentAnswerEnum.Class; }

            return ConsentAnswerEnum.Accepted;
        }

        /// <summary>
        /// Starts empty rather than null. With an empty array, IsAcceptDeclineConsent and every
        /// ShouldShow flag are false, and GetAcceptAllAnswer returns Accepted.
        /// </summary>
        public ConsentAnswerEnum[] AllowedAnswers { get; set; } = Array.Empty<ConsentAnswerEnum>();
        public bool ValidationFlag { get; set; }

        /// <summary>
        /// True only when ConsentId is a defined Consent value and equals the child contact-sharing
        /// consent.
        /// </summary>
        private bool IsSharingContactInformationOnBehalfOfChild =>
            Enum.IsDefined(typeof(Enums.Consents.Consent), ConsentId) && ConsentId == (int)Enums.Consents.Consent.SHARE_CONTACT_INFORMATION_CHILD;

        /// <summary>
        /// Picks the child onboarding link for the child contact-sharing consent and the self link
        /// for every other consent.
        /// </summary>
        public string SharingContactInformationTooltipUrl
        {
            get
            {
                if (IsSharingContactInformationOnBehalfOfChild)
                {
                    return AulaInfoUrls.AulaInfoOnboardingShareChildContactUrl;
                }

                return AulaInfoUrls.AulaInfoOnboardingShareSelfContactUrl;
            }
        }
    }
}
