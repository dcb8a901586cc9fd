/*
 * Turns a consent response into a help HTML model. HelpTextGenerator maps the consent id to the
 * Consent enum and picks the matching translated title and text pairs. It then hands them to
 * HelpWebViewModel, which renders them as headings and paragraphs.
 */
using TellaRa.Enums.Consents;
using TellaRa.ViewModels.Consent;
using TellaRa.ViewModels.Help.HelpWebView;
using I18NPortable;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Help
{
    public class HelpOnboardingConsent
    {
        public HelpOnboardingConsent()
        {
        }

        public static string TEXT_TITLE_PARENT => "HELP_GUIDE_CONSENT_PARENT_TITLE".Translate();
        public static string TEXT_TITLE_ACTFORCHILD => "HELP_GUIDE_CONSENT_ACT_FOR_CHILD_TITLE".Translate();
        public static string TEXT_TITLE_CHILD => "HELP_GUIDE_CONSENT_CHILD_TITLE".Translate();
        public static string TEXT_CONSENT_29_1 => "HELP_GUIDE_CONSENT_29_1".Translate();
        public static string TEXT_CONSENT_29_2 => "HELP_GUIDE_CONSENT_29_2".Translate();
        public static string TEXT_CONSENT_15 => "HELP_GUIDE_CONSENT_15".Translate();


        public HelpWebViewModel HelpTextGenerator(SingleConsentResponseViewModel singleConsent)
        {
            HelpWebViewModel HelpModel = new HelpWebViewModel();
            List<HelpViewModel> helpList = new List<HelpViewModel>();

            // Only the parent and child contact information consents have help text. Any other
            // value falls past the switch and returns a model whose Html was never set, so it
            // stays null.
            Enums.Consents.Consent consentEnum = ConsentIdEnumHelpers.ToEnum(singleConsent.ConsentId);

            switch (consentEnum)
            {
                case Enums.Consents.Consent.SHARE_CONTACT_INFORMATION_PARENT:
                    helpList.Add(new HelpViewModel(title: TEXT_TITLE_PARENT, helpText: TEXT_CONSENT_15));

                    HelpModel.TranslateOldHelpViewModelToHtml(helpList);
                    break;
                // The child consent gets two sections, acting for the child followed by the
                // child's own, rendered in that order.
                case Enums.Consents.Consent.SHARE_CONTACT_INFORMATION_CHILD:
                    helpList.Add(new HelpViewModel(title: TEXT_TITLE_ACTFORCHILD, helpText: TEXT_CONSENT_29_1));
                    helpList.Add(new HelpViewModel(title: TEXT_TITLE_CHILD, helpText: TEXT_CONSENT_29_2));

                    HelpModel.TranslateOldHelpViewModelToHtml(helpList);
                    break;
            }

            return HelpModel;
        }
    }
}
