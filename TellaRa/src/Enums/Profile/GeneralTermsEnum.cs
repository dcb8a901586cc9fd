/*
 * Terms documents with DataEthicsDetails as the converter argument. The enum lives in the
 * lowercase namespace TellaRa.Enums.profile, which C# treats as distinct from
 * TellaRa.Enums.Profile.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.profile;

[JsonConverter(typeof(DefaultUnknownEnumConverter), GeneralTermsEnum.DataEthicsDetails)]
public enum GeneralTermsEnum
{
    DataEthicsDetails,
    PrivatePolicyDetails
}
