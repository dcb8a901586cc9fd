/*
 * Names the profile menu options, from profile image to privacy policy and log out.
 */
namespace TellaRa.ViewModels.ProfilesMenu;

public enum ProfileOption
{
    ProfileImage,
    ContactInformation,
    AdditionalData,
    Settings,
    AulaInfo,
    PrivacyPolicyAndLogOut
}
