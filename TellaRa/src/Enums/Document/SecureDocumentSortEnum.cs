/*
 * Sort fields for secure documents. Unknown, value 0 and the converter argument, has no text,
 * while Title and UpdatedAtDate map to "title" and "updatedAt".
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter), SecureDocumentSortEnum.Unknown)]
public enum SecureDocumentSortEnum
{
    Unknown,

    [EnumMember(Value = "title")]
    Title,

    [EnumMember(Value = "updatedAt")]
    UpdatedAtDate
}
