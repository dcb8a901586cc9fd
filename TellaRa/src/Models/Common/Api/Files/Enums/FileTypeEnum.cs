/*
 * Maps server file type strings to a flags enum; the JSON converter is given Unknown as its
 * default value.
 */
namespace TellaRa.Models.Common.Api.Files.Enums;

using Newtonsoft.Json;
using TellaRa.JsonConverters;
using System.Runtime.Serialization;
using TellaRa.Enums;

[Flags, JsonConverter(typeof(DefaultUnknownEnumConverter), (int) FileTypeEnum.Unknown)]
public enum FileTypeEnum
{
    Unknown                                                = 0,
    [EnumMember(Value = "media")] Media                    = 1 << 0, // 1
    [EnumMember(Value = "file")] File                      = 1 << 1, // 2
    /// <summary>
    /// ExternalFile is 3, which equals Media | File, so a flag test such as HasFlag(Media) is also
    /// true for it.
    /// </summary>
    [EnumMember(Value = "externalfile")] ExternalFile      = 3,
}
