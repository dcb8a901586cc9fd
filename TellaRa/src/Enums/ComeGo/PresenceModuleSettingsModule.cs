/*
 * Presence modules that settings refer to, numbered DropOffTime 0 through SpareTimeActivity 9 by
 * position. Each EnumMember text is the member name in snake_case, e.g. PickupTimes is
 * "pickup_times". Inserting a member mid-list renumbers every later one.
 */
using System.Runtime.Serialization;

namespace TellaRa.Enums.ComeGo;

public enum PresenceModuleSettingsModule
{
    [EnumMember(Value = "drop_off_time")]
    DropOffTime,

    [EnumMember(Value = "location")]
    Location,

    [EnumMember(Value = "sleep")]
    Sleep,

    [EnumMember(Value = "field_trip")]
    FieldTrip,

    [EnumMember(Value = "pickup_type")]
    PickupType,

    [EnumMember(Value = "pickup_times")]
    PickupTimes,

    [EnumMember(Value = "daily_message")]
    DailyMessage,

    [EnumMember(Value = "vacation")]
    Vacation,

    [EnumMember(Value = "report_sick")]
    ReportSick,

    [EnumMember(Value = "spare_time_activity")]
    SpareTimeActivity,
}
