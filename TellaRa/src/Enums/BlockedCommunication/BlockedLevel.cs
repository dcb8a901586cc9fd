using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.BlockedCommunication;

/// <summary>
/// What a communication block applies to: one profile, an OTP inbox or a whole group.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), BlockedLevel.Unknown)]
public enum BlockedLevel
{
    Unknown = 0,
    Profile,
    OtpInbox,
    Group
}
