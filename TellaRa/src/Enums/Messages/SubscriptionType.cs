/*
 * Thread subscription kinds Bundle, BundleItem and Unbundled. Only BundleItem carries a text,
 * "bundle_item", and the converter attribute passes no default value.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Messages;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum SubscriptionType
{
    Bundle,

    [EnumMember(Value = "bundle_item")]
    BundleItem,

    Unbundled
}
