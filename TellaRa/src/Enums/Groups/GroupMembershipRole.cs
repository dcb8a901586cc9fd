/*
 * Group membership states. Other is set to 0 and passed to the converter, and Applied 1 through
 * Indirect 5 follow.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Groups;

[JsonConverter(typeof(DefaultUnknownEnumConverter), GroupMembershipRole.Other)]
public enum GroupMembershipRole
{
    Other = 0,
    Applied,
    Member,
    Removed,
    Application_Removed,
    Indirect
}
