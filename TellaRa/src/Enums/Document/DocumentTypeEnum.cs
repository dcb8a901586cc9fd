using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

/// <summary>
/// This enum maps directly to the API enum for DocumentType, do not change.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), DocumentTypeEnum.Unknown)]
public enum DocumentTypeEnum
{
    /// <summary>
    /// Unknown is 0, so a value that is never set also reads as Unknown.
    /// </summary>
    Unknown = 0,
    External = 1,
    Internal = 2,
    Note = 3,
    Richdocument = 4
}
