/*
 * File scan states 0 to 3; the converter attribute passes no default value.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.File;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum FileScanningStatus
{
    Available,
    Blocked,
    Processing,
    Bypassed
}
