/*
 * File availability states; Unknown, the last member at 3, is the converter's argument.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.File;

[JsonConverter(typeof(DefaultUnknownEnumConverter), FileStatusEnum.Unknown)]
public enum FileStatusEnum
{
    Available,
    Pending,
    Unavailable,
    Unknown
}
