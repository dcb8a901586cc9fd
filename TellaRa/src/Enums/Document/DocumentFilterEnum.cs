/*
 * Filters for the document list, All 0 through PublishFailed 5; All is both the default value and
 * the converter argument.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter), DocumentFilterEnum.All)]
public enum DocumentFilterEnum
{
    All,
    Unread,
    Locked,
    Published,
    PublishInProgress,
    PublishFailed
}
