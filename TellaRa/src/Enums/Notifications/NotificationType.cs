/*
 * Notification kinds. Badge and Alert map to "f_Badge" and "f_Alert", while Irrelevant 2 and
 * Unknown 3 carry no text, and Unknown is the converter argument.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Notifications;

[JsonConverter(typeof(DefaultUnknownEnumConverter), NotificationType.Unknown)]
public enum NotificationType
{
    [EnumMember(Value = "f_Badge")]
    Badge,


    [EnumMember(Value = "f_Alert")]
    Alert,


    Irrelevant,
    Unknown
}
