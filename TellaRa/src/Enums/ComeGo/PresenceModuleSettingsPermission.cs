/*
 * Access level values: Editable 0, the default, then Deactivated 1 and Readable 2.
 */
namespace TellaRa.Enums.ComeGo;

public enum PresenceModuleSettingsPermission
{
    Editable,
    Deactivated,
    Readable
}
