/*
 * Turns come-and-go activity types into translated labels for display.
 */
using I18NPortable;

namespace TellaRa.Enums.ComeGo;

public static class ActivityTypeEnumelpers {
    /// <summary>
    /// Expression-bodied property: a new dictionary is built and every label translated on each
    /// access, so the text follows the language active at call time.
    /// </summary>
    private static Dictionary<ActivityTypeEnum, String> ActivityTypeEnumFriendlyStringDictionary =>
        new Dictionary<ActivityTypeEnum, String> {
            { ActivityTypeEnum.DROP_OFF_TIME, "COME_GO_ACTIVITY_DROP_OFF".Translate() },
            { ActivityTypeEnum.SPARE_TIME, "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY".Translate() },
            { ActivityTypeEnum.SELF_DECIDER, "COME_GO_ACTIVITY_SELF_DECIDE".Translate() },
            { ActivityTypeEnum.PICKED_UP_BY, "COME_GO_ACTIVITY_PICK_UP".Translate() },
            { ActivityTypeEnum.SEND_HOME, "COME_GO_ACTIVITY_SEND_HOME".Translate() },
            { ActivityTypeEnum.GO_HOME_WITH, "COME_GO_ACTIVITY_GO_HOME_WITH".Translate() },
            { ActivityTypeEnum.SLEEPING, "ACTIVITY_LIST_STATUS_SLEEPING".Translate() },
            { ActivityTypeEnum.CHECK_IN, "COME_GO_ACTIVITY_CHECKIN".Translate() },
            { ActivityTypeEnum.CHECK_OUT, "COME_GO_ACTIVITY_CHECK_OUT".Translate() },
            { ActivityTypeEnum.All, "ALL".Translate() },
        };

    /// <summary>
    /// The indexer throws KeyNotFoundException for any ActivityTypeEnum value without an entry, so
    /// each member used here needs a dictionary entry.
    /// </summary>
    public static String ToFriendlyString(this ActivityTypeEnum @enum) {
        return ActivityTypeEnumFriendlyStringDictionary[@enum];
    }
}
