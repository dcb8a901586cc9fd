using System.Runtime.Serialization;
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums
{
    /// <summary>
    /// The role a profile has within one institution. The hyphenated server codes are given as
    /// EnumMember values, the same codes InstitutionRoleUtils maps by hand.
    /// </summary>
    [JsonConverter(typeof(DefaultUnknownEnumConverter), InstitutionRole.Unknown)]
    public enum InstitutionRole
    {
        Unknown,
        Guardian,
        Daycare,
        Leader,
        [EnumMember(Value = "preschool-teacher")]
        PreschoolTeacher,
        Teacher,
        [EnumMember(Value = "early-student")]
        EarlyStudent,
        [EnumMember(Value = "middle-late-student")]
        MiddleLateStudent,
        Child,
        Other
    }
}
