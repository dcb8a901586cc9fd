namespace TellaRa.Enums.ComeGo;

/// <summary>
/// The available status when displaying presence on employee overview page.
/// </summary>
public enum PresenceStatusEnum
{
    /// <summary>
    /// The user has no registration for presence for the day.
    /// </summary>
    NotPresent = 0,

    /// <summary>
    /// The user were at sick on the day, either by registration from user or admin.
    /// </summary>
    Sick = 1,

    /// <summary>
    /// The user were at vacation on the day, either by registration from user or admin.
    /// </summary>
    ReportedAbsence = 2,

    /// <summary>
    /// The user were present on the day.
    /// </summary>
    Present = 3,

    /// <summary>
    /// The user were on a field trip.
    /// </summary>
    FieldTrip = 4,

    /// <summary>
    /// The user were sleeping.
    /// Note: this status is only available for institutions that uses the sleep module.
    /// </summary>
    Sleeping = 5,

    /// <summary>
    /// The user were at spare time activity on the day.
    /// Note: this status is only available for institutions that uses the spare time module.
    /// </summary>
    SpareTimeActivity = 6,

    /// <summary>
    /// The user were placed at given location on the day
    /// </summary>
    PhysicalPlacement = 7,

    /// The user were checked out
    CheckedOut = 8,

    /// <summary>
    /// Set to 99, away from the 0–8 statuses, so new statuses can take 9 and up without clashing
    /// with it.
    /// </summary>
    All = 99
}
