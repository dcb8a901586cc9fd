/*
 * Common inbox kinds. Institutional is 0 and the converter's argument, and CrossInstitutional has
 * the text "cross_institutional".
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Messages;

[JsonConverter(typeof(DefaultUnknownEnumConverter), CommonInboxType.Institutional)]
public enum CommonInboxType
{
    Institutional,

    [EnumMember(Value = "cross_institutional")]
    CrossInstitutional
}
