/*
 * Gives translated labels for presence statuses, tells which statuses count as not present, and
 * converts a status into a week overview filter option. The label dictionary is rebuilt and
 * translated on each access, and its indexer throws KeyNotFoundException for statuses without an
 * entry.
 */
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using I18NPortable;

namespace TellaRa.Enums.ComeGo;

public static class PresenceStatusEnumHelpers {
    private static Dictionary<PresenceStatusEnum, String> PresenceStatusEnumFriendlyStringDictionary =>
        new Dictionary<PresenceStatusEnum, String> {
            { PresenceStatusEnum.Present, "COME_GO_STATUS_PRESENT".Translate() },
            { PresenceStatusEnum.NotPresent, "COME_GO_STATUS_NOT_PRESENT".Translate() },
            { PresenceStatusEnum.Sick, "COME_GO_STATUS_SICK".Translate() },
            { PresenceStatusEnum.ReportedAbsence, "COME_GO_STATUS_REPORTED_ABSENCE".Translate() },
            { PresenceStatusEnum.FieldTrip, "COME_GO_STATUS_FIELD_TRIP".Translate() },
            { PresenceStatusEnum.Sleeping, "COME_GO_STATUS_SLEEPING".Translate() },
            { PresenceStatusEnum.SpareTimeActivity, "COME_GO_STATUS_ACTIVITY".Translate() },
            { PresenceStatusEnum.PhysicalPlacement, "COME_GO_STATUS_PLACEMENT".Translate() },
            { PresenceStatusEnum.CheckedOut, "COME_GO_STATUS_CHECKED_OUT".Translate() },
            { PresenceStatusEnum.All, "ALL".Translate() },
        };

    public static String ToFriendlyString(this PresenceStatusEnum @enum) {
        return PresenceStatusEnumFriendlyStringDictionary[@enum];
    }

    /// <summary>
    /// This is a plain static method, not an extension, so it is called through the class. It
    /// returns true only for NotPresent, Sick and CheckedOut; ReportedAbsence, FieldTrip and
    /// Sleeping return false.
    /// </summary>
    public static Boolean IsNotPresent(PresenceStatusEnum @enum) {
        return @enum is PresenceStatusEnum.NotPresent
               or PresenceStatusEnum.Sick
               or PresenceStatusEnum.CheckedOut;
    }

    public static ComeGoEmployeeWeekOverviewFilterOptionEnum ToWeeklyOverviewFilterStatus(
        this PresenceStatusEnum @enum) {
        // Sick and ReportedAbsence round-trip with ToPresenceStatus in the week overview helper:
        // Sick maps to Sick, and ReportedAbsence maps to Vacation and back. Every other status
        // gives Present.
        switch (@enum) {
            case PresenceStatusEnum.NotPresent:
                return ComeGoEmployeeWeekOverviewFilterOptionEnum.Present;
            case PresenceStatusEnum.Sick:
                return ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick;
            case PresenceStatusEnum.ReportedAbsence:
                return ComeGoEmployeeWeekOverviewFilterOptionEnum.Vacation;
            default:
                return ComeGoEmployeeWeekOverviewFilterOptionEnum.Present;
        }
    }
}
