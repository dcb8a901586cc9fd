/*
 * Consent status numbers 0 to 2; the converter argument is Deactive, not Active.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Consents;

[JsonConverter(typeof(DefaultUnknownEnumConverter), Status.Deactive)]
public enum Status
{
    Active = 0,
    Deactive = 1,
    Pending = 2
}
