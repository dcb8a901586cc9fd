namespace TellaRa.Enums.ComeGo;

/// <summary>
/// What happens at a child's check-out, and the other activities of a day (drop-off, spare time,
/// sleep, check-in and check-out). All is only a filter value meaning "any activity".
/// </summary>
public enum ActivityTypeEnum
{
    PICKED_UP_BY = 0,

    SELF_DECIDER = 1,

    SEND_HOME = 2,

    GO_HOME_WITH = 3,

    DROP_OFF_TIME = 4,

    SPARE_TIME = 5,

    CHECK_IN = 6,

    CHECK_OUT = 7,

    SLEEPING = 8,

    /// <summary>
    /// The same activity as PICKED_UP_BY, under the name the guardian's times tab uses.
    /// </summary>
    PICK_UP = PICKED_UP_BY,

    All = 99,
    /// <summary>
    /// No one picks the child up; the daily overview shows the no-pickup icon for it.
    /// </summary>
    NoPickup
}
