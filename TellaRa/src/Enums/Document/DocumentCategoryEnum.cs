/*
 * Secure-document categories, each bound by EnumMember to its exact display text, which may hold
 * spaces, parentheses and letters such as æ and Å. Members are numbered by position, Agenda 0
 * through Note 12.
 */
using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Document;

[JsonConverter(typeof(DefaultUnknownEnumConverter), DocumentCategoryEnum.Unknown)]
public enum DocumentCategoryEnum
{
    [EnumMember(Value = "Dagsorden")]
    Agenda,

    /// <summary>
    /// The "(Alle brugere)" texts are separate members: AgendaAllUser, SummaryAllUser and
    /// OpenTemplateAllUser each sit right after their base category.
    /// </summary>
    [EnumMember(Value = "Dagsorden (Alle brugere)")]
    AgendaAllUser,

    [EnumMember(Value = "Handleplan")]
    PlanOfAction,

    [EnumMember(Value = "Indstilling")]
    Setting,

    [EnumMember(Value = "Magtanvendelsesskema")]
    ForCableSchedule,

    [EnumMember(Value = "Observation")]
    Observation,

    [EnumMember(Value = "Pædagogisk note")]
    EducationalNote,

    [EnumMember(Value = "Referat")]
    Summary,

    [EnumMember(Value = "Referat (Alle brugere)")]
    SummaryAllUser,

    [EnumMember(Value = "Rive/kradseskema")]
    ScratchScheme,

    [EnumMember(Value = "Åben skabelon")]
    OpenTemplate,

    [EnumMember(Value = "Åben skabelon (Alle brugere)")]
    OpenTemplateAllUser,

    [EnumMember(Value = "Note")]
    Note,
    /// <summary>
    /// Unknown, value 13, has no EnumMember text and is the converter's argument.
    /// </summary>
    Unknown
}
