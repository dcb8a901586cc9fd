/*
 * Profile gender values; Unknown, value 2, is the converter's argument, while Boy is the default
 * value.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Profile;

[JsonConverter(typeof(DefaultUnknownEnumConverter), ProfileRoleGenderEnum.Unknown)]
public enum ProfileRoleGenderEnum
{
    Boy,
    Girl,
    Unknown
}
