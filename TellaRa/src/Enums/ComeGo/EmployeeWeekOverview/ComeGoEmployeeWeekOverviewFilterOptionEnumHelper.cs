/*
 * Translates employee week overview filter options three ways: into display labels, into the
 * lowercase strings sent in API requests, and into the matching PresenceStatusEnum. Both
 * dictionaries are rebuilt on every property access, so labels are translated on each call.
 */
using I18NPortable;

namespace TellaRa.Enums.ComeGo.EmployeeWeekOverview;

public static class ComeGoEmployeeWeekOverviewFilterOptionEnumHelper {
    /// <summary>
    /// Like the dictionaries below, this text is translated on every access rather than stored.
    /// </summary>
    public static String NOT_PRESENT_TEXT => "COME_GO_WEEKLY_OVERVIEW_NOT_PRESENT".Translate();

    private static Dictionary<ComeGoEmployeeWeekOverviewFilterOptionEnum, String> ComeGoWeekOverviewEnumFriendlyStringDictionary =>
        new Dictionary<ComeGoEmployeeWeekOverviewFilterOptionEnum, String> {
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Present, "COME_GO_WEEKLY_OVERVIEW_PRESENT".Translate() },
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Vacation, "COME_GO_WEEKLY_OVERVIEW_VACATION".Translate() },
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick, "COME_GO_WEEKLY_OVERVIEW_SICK".Translate() },
        };

    /// <summary>
    /// The API strings are fixed and untranslated, unlike the friendly labels above.
    /// </summary>
    private static Dictionary<ComeGoEmployeeWeekOverviewFilterOptionEnum, String> ComeGoWeekOverviewEnumStringForApiRequestDictionary =>
        new Dictionary<ComeGoEmployeeWeekOverviewFilterOptionEnum, String> {
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Present, "present" },
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick, "sick" },
            { ComeGoEmployeeWeekOverviewFilterOptionEnum.Vacation, "vacation" }
        };

    /// <summary>
    /// Indexer lookup: an option without an entry throws KeyNotFoundException instead of returning
    /// a default.
    /// </summary>
    public static String ToStringForApiRequest(this ComeGoEmployeeWeekOverviewFilterOptionEnum @enum) {
        return ComeGoWeekOverviewEnumStringForApiRequestDictionary[@enum];
    }
    
    public static String ToFriendlyString(this ComeGoEmployeeWeekOverviewFilterOptionEnum weekOverviewFilterValue) {
        return ComeGoWeekOverviewEnumFriendlyStringDictionary[weekOverviewFilterValue];
    }

    /// <summary>
    /// Vacation corresponds to ReportedAbsence. Any option outside the three named ones maps to
    /// All, so a value cast from an undefined integer widens the status rather than failing.
    /// </summary>
    public static PresenceStatusEnum ToPresenceStatus(this ComeGoEmployeeWeekOverviewFilterOptionEnum weekOverviewFilterValue) {
        switch (weekOverviewFilterValue) {
            case ComeGoEmployeeWeekOverviewFilterOptionEnum.Present:
                return PresenceStatusEnum.Present;
            case ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick:
                return PresenceStatusEnum.Sick;
            case ComeGoEmployeeWeekOverviewFilterOptionEnum.Vacation:
                return PresenceStatusEnum.ReportedAbsence;
            default:
                return PresenceStatusEnum.All;
        }
    }
}
