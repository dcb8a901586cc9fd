/*
 * Tracks progress through a list of onboarding steps, and derives from the current index the step
 * shown, the next-button label and an accessibility phrase of the form "step 2 of 3".
 */
using System.Collections.Generic;
using System.Text;
using TellaRa.Enums.Onboarding;
using TellaRa.Locales;
using TellaRa.Models.Common;
using TellaRa.Services;
using I18NPortable;

namespace TellaRa.ViewModels.Onboarding;

public class OnboardingStepsViewModel
{
    /// <summary>
    /// No bounds check is made on this field; CurrentStep throws from the list indexer if the value
    /// is outside 0 to Steps.Count - 1.
    /// </summary>
    public int ProgressIndex;

    /// <summary>
    /// With an empty Steps list this compares the index against -1, so it is false at index 0.
    /// </summary>
    public bool IsLastStep => ProgressIndex == Steps.Count - 1;

    public OnboardingStep CurrentStep => Steps[ProgressIndex];

    public string NextStep => IsLastStep ? "ONBOARDING_LAST_STEP_DONE".Translate().ToUpperInvariant() : "NEXT_STEP".Translate();
    
    public static string PreviousStep => AccessibilityGenericTexts.BACK;

    public string AccessibilitySteps
    {
        get
        {
            // For ProgressIndex 1 and three steps, this yields the step text, " 2 ", the "of"
            // text, then " 3"; the index is shown one-based.
            var b = new StringBuilder("ACCESS_STEP_TEXT".Translate());
                    b.Append(" ");
                    b.Append(ProgressIndex + 1);
                    b.Append(" ");
                    b.Append("ACCESS_OF_TEXT".Translate());
                    b.Append(" ");
                    b.Append(Steps.Count);
                    return b.ToString();
        }
    }
    
    public ConfirmBoxTexts GetGoBackOnPage1Warning()
    {
        return new ConfirmBoxTexts
        {
            Description = "MOBILE_LOGIN_CANCEL_ONBOARDING_WARNING".Translate(),
            OKBtnTxt = "MOBILE_LOGIN_CANCEL_ONBOARDING_WARNING_YES".Translate(),
            CancelBtnTxt = "MOBILE_LOGIN_CANCEL_ONBOARDING_WARNING_NO".Translate(),
            ShowConfirmBox = true,
        };
    }

    public List<OnboardingStep> Steps { get; set; } = new List<OnboardingStep>();
}
