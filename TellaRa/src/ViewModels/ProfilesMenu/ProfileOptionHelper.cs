/*
 * Maps profile menu options to translated labels for display.
 */
using System.Collections.Generic;
using I18NPortable;

namespace TellaRa.ViewModels.ProfilesMenu;

public static class ProfileOptionHelper
{
    /// <summary>
    /// The labels are translated once, when this static field is initialised.
    /// </summary>
    private static Dictionary<ProfileOption, string> _enumToStringDict = new Dictionary<ProfileOption, string>()
    {
        { ProfileOption.ContactInformation, "CONTACT_INFORMATION".Translate() },
        { ProfileOption.AdditionalData, "PROFILE_MENU_ADDITIONALDATA".Translate() },
        { ProfileOption.Settings, "PROFILE_MENU_DEVICES".Translate() },
        { ProfileOption.AulaInfo, "PROFILE_AULA_INFO".Translate() },
    };
    public static string ToFriendlyString(this ProfileOption option)
    {
        _enumToStringDict.TryGetValue(option, out var value);
        // Options missing from the dictionary yield an empty string.
        return value ?? string.Empty;
    }
}
