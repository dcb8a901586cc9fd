/*
 * Presence settings contexts, one per dashboard, whose EnumMember texts differ from the names,
 * e.g. CheckinDashboardSettings is "check_in_dashboard".
 */
using System.Runtime.Serialization;

namespace TellaRa.Enums.ComeGo;

public enum PresenceModuleSettingsDashboardContext
{
    [EnumMember(Value = "employee_dashboard")]
    EmployeeDashboardSettings,

    [EnumMember(Value = "check_in_dashboard")]
    CheckinDashboardSettings,

    [EnumMember(Value = "guardian_dashboard")]
    GuardianDashboardSettings
}
