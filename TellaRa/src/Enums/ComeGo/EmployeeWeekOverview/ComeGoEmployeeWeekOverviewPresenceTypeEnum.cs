using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.ComeGo.EmployeeWeekOverview;

/// <summary>
/// ONLY USED for the filter IN the FRONTEND. ONLY TO BE VISUALIZED for the users.
/// the type of presence an employee is having for a given day.
/// Enum values must be set in the order that they're supposed to be displayed in.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), ComeGoEmployeeWeekOverviewPresenceTypeEnum.Present)]
public enum ComeGoEmployeeWeekOverviewPresenceTypeEnum
{
    /// <summary>
    /// Present for work (comegopickup).
    /// </summary>
    Present,

    Vacation,

    Sick,

    /// <summary>
    /// None is the last member, so in display order it comes after the three real presence types.
    /// </summary>
    None
}
