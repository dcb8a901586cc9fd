/*
 * Lists recipient kinds for message APIs; the JSON converter is given Unknown, value 0, as its
 * default.
 */
namespace TellaRa.Models.MessageThreads.Argument;

using Newtonsoft.Json;
using TellaRa.Enums;
using TellaRa.JsonConverters;

[JsonConverter(typeof(DefaultUnknownEnumConverter), (int) RecipientApiType.Unknown)]
public enum RecipientApiType
{
    Unknown = 0,
    InstitutionProfile,
    CommonInbox,
    OtpInbox
}
