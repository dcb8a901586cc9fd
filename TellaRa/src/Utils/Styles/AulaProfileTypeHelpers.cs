/*
 * Decides whether early-student styling applies: the current profile must be a child's and belong
 * to at least one institution with the EarlyStudent role.
 */
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;

namespace TellaRa.Utils.Styles;

public static class AulaProfileTypeHelpers
{
    public static bool ShouldApplyStylingForEarlyStudent
    {
        get
        {
            try
            {
                return ProfileManager.Instance.IsChild() && ProfileManager.Instance.Profile.Institutions
                    .Any(inst => inst.InstitutionRole == InstitutionRole.EarlyStudent);
            }
            catch
            {
                // Any exception while reading the profile yields false, so this getter never
                // throws.
                return false;
            }
        }
    }
}
