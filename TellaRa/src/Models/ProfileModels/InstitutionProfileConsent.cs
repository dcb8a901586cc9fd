/*
 * A consent-related profile that adds only a nested Institution and exposes its code, name and
 * municipality fields; each is null when Institution is null.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Institutions;

namespace TellaRa.Models.ProfileModels
{
    public class InstitutionProfileConsent : InstitutionProfileBase
    {
        public InstitutionIdentity Institution { get; set; }

        public string InstitutionCode => Institution?.InstitutionCode;
        public string InstitutionName => Institution?.InstitutionName;
        public string MunicipalityCode => Institution?.MunicipalityCode;
        public string MunicipalityName => Institution?.MunicipalityName;
    }
}
