/*
 * Group kinds, Unknown 0 through Other 4; the converter attribute passes no default value.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Groups;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum GroupTypeEnum
{
    Unknown,
    Institutional,
    Municipal,
    Cross_institutional,
    Other
}
