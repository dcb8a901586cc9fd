using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums;

/// <summary>
/// Which app a device registered with: the app registers as "Private" (see RegisterDeviceDto); a
/// value the app does not know reads as Unknown.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), AppTypeEnum.Unknown)]
public enum AppTypeEnum
{
    Unknown,
    Private,
    Staff
}
