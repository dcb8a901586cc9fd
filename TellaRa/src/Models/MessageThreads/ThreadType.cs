/*
 * Message thread kinds, with snake_case JSON names for the two reminder types.
 */
namespace TellaRa.Models.MessageThreads;

using Newtonsoft.Json;
using System.Runtime.Serialization;
using TellaRa.Enums;
using TellaRa.JsonConverters;

[JsonConverter(typeof(DefaultUnknownEnumConverter), (int) ThreadType.Thread)]
public enum ThreadType
{
    /// <summary>
    /// Thread has no EnumMember value and is value 0; it is also the converter's default.
    /// </summary>
    Thread,
    [EnumMember(Value = "event_reminder")]
    EventReminder,
    [EnumMember(Value = "vacation_request_reminder")]
    VacationRequestReminder
}
