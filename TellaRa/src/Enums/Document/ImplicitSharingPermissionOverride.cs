/*
 * Override levels for implicit sharing. The converter attribute passes no default value, and only
 * NoAccess has an EnumMember text, "no-access".
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum ImplicitSharingPermissionOverride
{
    Read,
    Write,

    [EnumMember(Value = "no-access")]
    NoAccess
}
