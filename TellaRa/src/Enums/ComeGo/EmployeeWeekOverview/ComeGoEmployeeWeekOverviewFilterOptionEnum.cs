/*
 * Employee week-overview filter choices, Present 0 to Sick 2; the converter attribute passes Sick,
 * not Present, as its argument.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.ComeGo.EmployeeWeekOverview;

[JsonConverter(typeof(DefaultUnknownEnumConverter), ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick)]

public enum ComeGoEmployeeWeekOverviewFilterOptionEnum
{
    /// <summary>
    /// Present for work (comegopickup).
    /// </summary>
    Present,

    Vacation,

    Sick
}
