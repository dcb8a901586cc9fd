using TellaRa.Enums.Consents;

namespace TellaRa.ViewModels.Consent
{
    public partial class SingleConsentResponseViewModel
    {
        /// <summary>
        /// Sets the switches to show an answer. The scope switches are nested: Institution turns on
        /// the Year and Class switches too, Year turns on Class. The small switch is on for any
        /// answer that gives consent. An unanswered consent (Other) clears them all, so the
        /// required-answer check catches it.
        /// </summary>
        private void SetSwitchesCheckedFromConsentAnswer(ConsentAnswerEnum answer)
        {
            if (answer == ConsentAnswerEnum.Other)
            {
                SmallConsentSwitch = null;
                FirstLargeConsentSwitch = null;
                SecondLargeConsentSwitch = null;
                ThirdLargeConsentSwitch = null;
                return;
            }

            SmallConsentSwitch = answer != ConsentAnswerEnum.Declined && answer != ConsentAnswerEnum.NotAtAll;
            FirstLargeConsentSwitch = answer is ConsentAnswerEnum.Class or ConsentAnswerEnum.Year or ConsentAnswerEnum.Institution;
            SecondLargeConsentSwitch = answer is ConsentAnswerEnum.Year or ConsentAnswerEnum.Institution;
            ThirdLargeConsentSwitch = answer == ConsentAnswerEnum.Institution;
        }
    }
}
