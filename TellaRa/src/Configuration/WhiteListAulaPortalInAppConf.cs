/*
 * Holds two data-ethics policy page addresses, built once from Conf's backend and portal URLs on
 * first use.
 */
using TellaRa.Configuration;

namespace TellaRa.Configuration;

public static class WhiteListAulaPortalInAppConf
{
    public static string[] WhiteList =
    {
        $"{Conf.BackendUrl}#/onboarding/policy/dataetik",
        $"{Conf.PortalUrl}onboarding/policy/dataetik"
    };
}
