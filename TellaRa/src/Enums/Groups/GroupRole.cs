using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Groups;

/// <summary>
/// The signed-in profile's role in a group, as the server sends it on a group.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), GroupRole.Unknown)]
public enum GroupRole
{
    Unknown = 0,
    Member,
    Indirect,
    Applied,
    Removed,
    Application_Removed,
    Inactive
}
