/*
 * Holds the state and texts of the privacy policy step: the acceptance checkbox that must be true
 * to pass validation, the current privacy policy with its change notes, and the per-institution
 * policy documents. OnboardingViewModel calls LoadPrivacyPolicyChanges and LoadPolicyLinks
 * together before queuing the step. The links they store feed both the HTML summary text and the
 * mapping from a tapped link URL to a PDF file name. Most texts are translated on each read.
 */
using TellaRa.Models.Configuration;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Models;
using I18NPortable;
using System.Text;

namespace TellaRa.ViewModels.Onboarding;

public class PolicyViewModel : IViewModelValidation
{
    private IOnboardingServiceManager _onboardingServiceManager;
    private IConfigurationServiceManager _configurationServiceManager;
    /// <summary>
    /// Filled by LoadPolicyLinks and null until then. While null, the summary has no institution
    /// links and GetPdfFileNameFromURL returns an empty name for every other URL.
    /// </summary>
    private List<PolicyLinksViewModel> _policyLinks;
    /// <summary>
    /// Set by LoadPrivacyPolicyChanges; its change description decides whether the update alert
    /// shows.
    /// </summary>
    public PrivacyPolicyResultModel PrivacyPolicy;

    /// <summary>
    /// Validation fails with this message key until the user ticks the checkbox.
    /// </summary>
    [IsTrue(ErrorMessageKey = "WARNING_ACCEPT_THE_POLICY")]
    public bool Accepted { get; set; }

    public static string TEXT_PRIVACY_POLICY_HAS_CHANGED_TITLE
        => "ONBOARDING_PRIVACY_POLICY_UPDATED_TITLE".Translate();
    
    public static string TEXT_PRIVACY_POLICY
        => "PRIVATE_POLICY".Translate();
    
    public static string TEXT_DATA_ETHICS
        => "WELNORA_DATA_EHTICS".Translate();
    
    public static string TEXT_NAME_INSTITUTION_POLICY
        => "ONBOARD_INSTITUTION_NAME".Translate();

    public static string TEXT_RADIO_READ_AND_AGREE
        => "READ_AND_AGREE".Translate();

    public static string TEXT_WARNING_POLICY_NOT_ACCEPTED
        => "WARNING_ACCEPT_THE_POLICY".Translate();

    public static string TEXT_WARNING_POLICY_NOT_ACCEPTED_TITLE
        => "WARNING".Translate().ToUpper();

    /// <summary>
    /// Unlike the neighbouring texts this is a field, translated once when the type is first used,
    /// so it does not follow a later language change.
    /// </summary>
    public static string TEXT_TITLE_PROFILE =
        "PROFILE_PRIVATE_POLICY".Translate();

    // Online privacy and data ethics view
    public const string OPEN_NEW_PAGE_URL_DATA_ETHICS_DETAILS
        = "PrivacyDetails";
    
    public const string OPEN_NEW_PAGE_URL_PRIVACY_DETAILS 
        = "DataEthicsDetails";
    
    public static string TEXT_TITLE_DATA_ETHICS =>
        "STEP_TITLE_POLICY".Translate();

    public static string TEXT_DESCRIPTION_DATA_ETHICS =>
        "STEP_DESCRIPTION_POLICY".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_1 => 
        "POLICY_SUMMARY_1".Translate();
    
    public static string TEXT_DATA_ETHICS_SUMMARY_2_HEADER => 
        "POLICY_SUMMARY_2_HEADER".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_2_1 => 
        "POLICY_SUMMARY_2_1".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_3_1 => 
        "POLICY_SUMMARY_3_1".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_3_2 => 
        "POLICY_SUMMARY_3_2".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_4_HEADER => 
        "POLICY_SUMMARY_4_HEADER".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_4_1 =>
        "POLICY_SUMMARY_4_1".Translate();

    public static string TEXT_DATA_ETHICS_SUMMARY_4_2 =>
        "POLICY_SUMMARY_4_2".Translate();

    public static string TEXT_PAGE_TITLE_PRIVACY_POLICY =>
        "POLICY_TITLE".Translate();

    public static string TEXT_PAGE_CONTENT_PRIVACY_POLICY =>
        "POLICY_CONTENT_PAGE_PRIVATLIVSPOLITIK".Translate();

    public static string TEXT_PAGE_TITLE_DATA_ETHICS =>
        "POLICY_TITLE_PAGE_DATAETIK".Translate();

    public static string TEXT_PAGE_CONTENT_DATA_ETHICS =>
        "POLICY_CONTENT_PAGE_DATAETIK".Translate();

    /// <summary>
    /// True only after a policy was loaded whose change description carries HTML.
    /// </summary>
    public bool ShouldShowPrivacyPolicyAlert
        => PrivacyPolicy?.ChangesDescription?.Html != null;

    /// <summary>
    /// Screen reader label: the agree text followed by the chosen or unchosen state text, which
    /// switches as Accepted changes.
    /// </summary>
    public string PolicyBtnAccessibilityText
    {
        get
        {
            var btnText = new StringBuilder();
            btnText.Append(TEXT_RADIO_READ_AND_AGREE);
            btnText.Append(" ");
            btnText.Append(Accepted ? "ACCESS_IS_CHOSEN_TEXT".Translate() : "ACCESS_IS_UNCHOSEN_TEXT".Translate());

            return btnText.ToString();
        }
    }

    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    /// <summary>
    /// Both service managers are optional so callers can inject them; OnboardingViewModel passes
    /// nulls, so defaults are created.
    /// </summary>
    public PolicyViewModel(IOnboardingServiceManager onboardingServiceManager = null,
        IConfigurationServiceManager configurationServiceManager = null)
    {
        _onboardingServiceManager = onboardingServiceManager ?? new OnboardingServiceManager();
        _configurationServiceManager = configurationServiceManager ?? new ConfigurationServiceManager();
    }

    /// <summary>
    /// Set by the page and called when validation fails, so the page can react to the failed check.
    /// </summary>
    public Action OnValidationFail { get; set; }

    /// <summary>
    /// Runs the attribute validation on this object, which checks Accepted, and returns its success
    /// flag.
    /// </summary>
    public async Task<bool> ValidateData()
    {
        // The policy UI (just before the confirmation) shows a frame with error message. When the control validation is triggered we need to show the frame, 
        var validationResult = await TellaRa.Utils.ValidationPattern.Helpers.ValidatorManager.Validate(this);
        if (!validationResult.Success)
            OnValidationFail?.Invoke();

        return validationResult.Success;
    }    
    
    /// <summary>
    /// Fetches policy documents for the codes of the user's selected institutions, sending an empty
    /// list when there is no profile. A null service result becomes an empty list, so the method
    /// returns true unless the call throws.
    /// </summary>
    public async Task<bool> LoadPolicyLinks()
    {
        var institutionCodes = new List<string>();
        institutionCodes.AddRange(ProfileManager.Instance?.SelectedInstitutions.Select(x => x.InstitutionCode) ?? new List<string>());
        
        _policyLinks = await _onboardingServiceManager.GetPolicyLinks(institutionCodes) ?? new List<PolicyLinksViewModel>();

        if (_policyLinks != null)
        {
            // Drops entries without an attached file, since their Url would be null and the
            // summary would get an empty href.
            _policyLinks.RemoveAll((x) => x.CommonFile?.Attachment?.File == null);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Stores the result even when it is null; false then stops AddPolicyPage from queuing the
    /// step.
    /// </summary>
    public async Task<bool> LoadPrivacyPolicyChanges()
    {
        PrivacyPolicy = await _configurationServiceManager.GetPrivacyPolicy();
        return PrivacyPolicy != null;
    }

    public string TextDataFullEthicsSummary => GetFullSummeryText();

    /// <summary>
    /// Builds the HTML for the policy summary from paragraphs of translated texts. The institution
    /// policy links go inside the third paragraph and the data ethics link goes in the last.
    /// </summary>
    private string GetFullSummeryText()
    {
        var privacyPolicyUrl = new StringBuilder("<a href = ");
        privacyPolicyUrl.Append(OPEN_NEW_PAGE_URL_PRIVACY_DETAILS);
        privacyPolicyUrl.Append("> ");
        privacyPolicyUrl.Append(TEXT_PRIVACY_POLICY);
        privacyPolicyUrl.Append("</a>");
        
        // Anchor whose href is the page key constant rather than a web address.
        var dataEthicsUrl = new StringBuilder("<a href = ");
        dataEthicsUrl.Append(OPEN_NEW_PAGE_URL_DATA_ETHICS_DETAILS);
        dataEthicsUrl.Append("> ");
        dataEthicsUrl.Append(TEXT_DATA_ETHICS);
        dataEthicsUrl.Append("</a>");
        
        var ethicsLinkInstitutions = new StringBuilder();
        var tempListLinks = new List<string>();
        
        if(_policyLinks?.Any() == true)
        {
            foreach (var institution in _policyLinks)
            {
                // Each link reads as the document name followed by the institution name in
                // parentheses, with a trailing space after the anchor.
                var link = new StringBuilder("<a href = ");
                link.Append(institution.Url);
                link.Append(">");
                link.Append(institution.Name);
                link.Append("(");
                link.Append(institution.Institution.InstitutionName);
                link.Append(")</a> ");
                tempListLinks.Add(link.ToString());
            }
            
            // Puts " og " after the second-to-last link and ", " after each earlier one, with
            // nothing after the last. Links A, B and C give A, B og C; two give A og B; one gives
            // just A.
            for (int i = 0; i < tempListLinks.Count; i++)
            {
                ethicsLinkInstitutions.Append(tempListLinks[i]);

                if (i == tempListLinks.Count-2)
                    ethicsLinkInstitutions.Append(" og ");
                else if (i != tempListLinks.Count - 1)
                    ethicsLinkInstitutions.Append(", ");
            }
        }

        var fullDataEhticsSummaryText = new StringBuilder("<p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_1);
        fullDataEhticsSummaryText.Append("</p><p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_2_HEADER);
        fullDataEhticsSummaryText.Append("</p><p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_2_1);
        fullDataEhticsSummaryText.Append("</p><p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_3_1);
        fullDataEhticsSummaryText.Append(" ");

        // With no links, the institution list is left out and SUMMARY_3_1 runs straight into
        // SUMMARY_3_2.
        if (!string.IsNullOrEmpty(ethicsLinkInstitutions?.ToString()))
        {
            fullDataEhticsSummaryText.Append(ethicsLinkInstitutions);
        }

        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_3_2);
        fullDataEhticsSummaryText.Append("</p><p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_4_HEADER);
        fullDataEhticsSummaryText.Append("</p>");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_4_1);
        fullDataEhticsSummaryText.Append(" ");
        fullDataEhticsSummaryText.Append(dataEthicsUrl);
        fullDataEhticsSummaryText.Append(" ");
        fullDataEhticsSummaryText.Append(TEXT_DATA_ETHICS_SUMMARY_4_2);
        fullDataEhticsSummaryText.Append("</p>");
       

        return fullDataEhticsSummaryText.ToString();
    }

    /// <summary>
    /// Maps a tapped URL to a download file name. One fixed URL always gets a fixed name, and any
    /// other URL gets the matching link's Name plus .pdf. An unmatched URL, or a link list not yet
    /// loaded, gives an empty string.
    /// </summary>
    public string GetPdfFileNameFromURL(string absoluteUrl)
    {
        var pdfFile = _policyLinks?.FirstOrDefault(x => x.Url == absoluteUrl);
        
        if(absoluteUrl == "https://backend.example/media/v3fnz3ok/dataetisk-regelsaet-leverandoer.pdf")
            return "dataetisk-regelsaet-leverandoer.pdf";
        else
            return pdfFile != null? pdfFile.Name+".pdf" : string.Empty;
    }
}
