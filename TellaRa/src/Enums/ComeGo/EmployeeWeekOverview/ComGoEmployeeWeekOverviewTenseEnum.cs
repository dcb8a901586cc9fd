/*
 * Tense of an employee week-overview entry, read through DefaultUnknownEnumConverter, which the
 * attribute hands notSpecified as its argument.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.ComeGo.EmployeeWeekOverview;

[JsonConverter(typeof(DefaultUnknownEnumConverter), ComGoEmployeeWeekOverviewTenseEnum.notSpecified)]
public enum ComGoEmployeeWeekOverviewTenseEnum
{
    past,
    present,
    notSpecified,

    /// <summary>
    /// Only missingCheckout carries an EnumMember text, "missing-checkout"; the other members have
    /// none.
    /// </summary>
    [EnumMember(Value = "missing-checkout")]
    missingCheckout
}
