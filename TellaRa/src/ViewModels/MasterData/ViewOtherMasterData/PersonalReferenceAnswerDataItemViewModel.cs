/*
 * Turns one person's answer to a personal reference question into a display string, and builds a
 * recipient profile for that person. The constructor builds the profile from the answer model. It
 * then runs a fixed sequence of checks (not required, missing, yes/no, other value) and stops at
 * the first that applies. Only the last case goes through the private mapping method. The consent
 * flag changes how yes/no answers are read.
 */
using TellaRa.Enums;
using TellaRa.Enums.Consents;
using TellaRa.Interfaces;
using TellaRa.Models.PersonalReferenceData;
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.Mapper;
using AutoMapper;
using I18NPortable;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData
{
    public class PersonalReferenceAnswerDataItemViewModel
    {
        /// <summary>
        /// Raw response values for consent answers, matched exactly and case-sensitively by the
        /// switch below.
        /// </summary>
        private const string CONSENT_ACCPETED = "accepted";
        private const string CONSENT_DECLINED = "declined";
        private const string CONSENT_NOT_AT_ALL = "not_at_all";
        public PersonalReferenceAnswerDataItemViewModel(PersonalReferenceDataAnswerResultModel personalData, bool consent)
        {
            // The person is always shown as a guardian with relation Others, whatever their actual
            // role; only name, ids, short name, picture, alias and metadata come from the answer.
            Profile = new ProfileRecipientViewModel(
                null,
                personalData.Name,
                null,
                null,
                null,
                PortalRole.Guardian,
                null,
                personalData.InstitutionProfileId,
                personalData.ShortName,
                null,
                UserRelationType.Others,
                personalData.ProfilePicture,
                personalData.Alias,
                null,
                null,
                null,
                personalData.Metadata);
            // Order matters: a question the person should not answer wins over a missing response,
            // which in turn wins over any stored value.
            if (!personalData.ShouldAnswer) 
            {
                AnswerString = "STAMKORT_MISSING_RESPONSE_TEXT".Translate(); 
                return; 
            }
            if(personalData.MissingResponse)
            {
                AnswerString = AdditionalMasterDataViewModel.TEXT_ANSWER_NOT_ANSWERED;
                return;
            }
            if(personalData.YesNoResponse != null)
            {
                // For consent questions the Response string carries the answer, so the yes/no
                // flag's value is not read here, and unrecognised values are shown unchanged.
                if(consent)
                {
                    switch (personalData.Response)
                    {
                        case CONSENT_ACCPETED:
                            AnswerString = "YES".Translate();
                            return;
                        case CONSENT_DECLINED:
                            AnswerString = "NO".Translate();
                            return;
                        case CONSENT_NOT_AT_ALL:
                            AnswerString = "STAMKORT_NO_THANKS_ANSWER".Translate();
                            return;
                        default:
                            AnswerString = personalData.Response;
                            return;
                    }
                }
                // Non-consent yes/no answers append any extra text. For example, YesNoResponse
                // true with Response "weekdays only" gives the translated YES followed by ",
                // weekdays only".
                AnswerString = personalData.YesNoResponse.Value ? "YES".Translate() : "NO".Translate();
                if (!string.IsNullOrEmpty(personalData.Response))
                    AnswerString += $", {personalData.Response}";
                return;
            }
            AnswerString = RenderingResponseString(personalData);
        }
        private string RenderingResponseString(PersonalReferenceDataAnswerResultModel personalData)
        {
            // Converts the raw response through the shared AutoMapper configuration; a value that
            // lands outside the listed cases falls back to the raw response text.
            var consentEnum = AutoMapperConfig.AulaMapper.Map<ConsentAnswerEnum>(personalData.Response);
            switch (consentEnum)
            {
                case ConsentAnswerEnum.Class:
                    return Consent.ConsentViewModel.TEXT_OPTION_CLASS;
                case ConsentAnswerEnum.Institution:
                    return Consent.ConsentViewModel.TEXT_OPTION_INSTITUTION;
                case ConsentAnswerEnum.Year:
                    return Consent.ConsentViewModel.TEXT_OPTION_YEAR;
                case ConsentAnswerEnum.Accepted:
                    return "YES".Translate();
                case ConsentAnswerEnum.Declined:
                    return "NO".Translate();
                case ConsentAnswerEnum.NotAtAll:
                    return "STAMKORT_NO_THANKS_ANSWER".Translate();
                default:
                    return personalData.Response;
            }
        }
        /// <summary>
        /// Expression-bodied, so the text is translated again on each read and follows the current
        /// language.
        /// </summary>
        public static string ANSWER_TITLE_TEXT => "STAMKORT_ANSWER_TITLE".Translate();
        public static string PROFILE_NAME_TITLE_TEXT => "STAMKORT_NAME_TITLE".Translate();

        /// <summary>
        /// Builds a new view model on every read, pointing it at this person's institution profile.
        /// </summary>
        public AdditionalMasterDataViewModel GenerateAdditionalMasterDataViewModel =>
            new AdditionalMasterDataViewModel { OtherProfileId = Profile.InstitutionProfileId };
        public ProfileRecipientViewModel Profile { get; set; }
        public string AnswerString { get; set; }
    }
}
