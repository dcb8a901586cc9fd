/*
 * States of journalizing a document, each tied to a snake_case text such as "in_progress".
 * NotProcessed is 0, so it is both the default value and the converter's argument.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter), JournalingStatusEnum.NotProcessed)]
public enum JournalingStatusEnum
{
    [EnumMember(Value = "not_processed")]
    NotProcessed,

    [EnumMember(Value = "in_progress")]
    InProgress,

    [EnumMember(Value = "failed")]
    Failed,

    [EnumMember(Value = "completed")]
    Completed
}
