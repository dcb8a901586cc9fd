/*
 * Onboarding steps, numbered AppOnboarding 0 through NotificationSettings 5 in listed order.
 */
namespace TellaRa.Enums.Onboarding;

public enum OnboardingStep
{
    AppOnboarding,
    PolicyAcceptance,
    MasterData,
    Consents,
    AdditionalMasterData,
    NotificationSettings
}
