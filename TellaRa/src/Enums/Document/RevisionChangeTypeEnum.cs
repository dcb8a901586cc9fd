/*
 * Kinds of change in a document revision history, numbered Unshared 0 through JournalizedToESDH
 * 12. The converter attribute passes no default value. Only the multiword members carry EnumMember
 * texts, e.g. "permission_added", and single-word members carry none.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter))]
public enum RevisionChangeTypeEnum
{
    Unshared,
    Shared,
    Unlocked,
    Locked,
    Edited,
    Exported,
    Created,
    [EnumMember(Value = "permission_added")]
    PermissionAdded,
    [EnumMember(Value = "permission_removed")]
    PermissionRemoved,
    [EnumMember(Value = "implicit_unshared")]
    ImplicitUnshared,
    Deleted,
    Restored,
    [EnumMember(Value = "journalized_to_esdh")]
    JournalizedToESDH,
}
