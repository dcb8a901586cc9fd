/*
 * Possible consent answers, Accepted 0 through Other 6; the converter attribute passes NotAtAll,
 * value 5.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Consents;

[JsonConverter(typeof(DefaultUnknownEnumConverter), ConsentAnswerEnum.NotAtAll)]
public enum ConsentAnswerEnum
{
    Accepted,
    Declined,
    Class,
    Year,
    Institution,
    NotAtAll,
    Other
}
