/*
 * Kinds of opening-hours entries, each bound by EnumMember to a snake_case text, such as
 * "closed_day" for ClosedDay.
 */
using System.Runtime.Serialization;

namespace TellaRa.Enums.ComeGo;

public enum OpeningHoursType
{
    [EnumMember(Value = "specific_opening_hours")]
    SpecificOpeningHours,

    [EnumMember(Value = "general_opening_hours")]
    GeneralOpeningHours,

    [EnumMember(Value = "default_opening_hours")]
    DefaultOpeningHours,

    [EnumMember(Value = "closed_day")]
    ClosedDay
}
