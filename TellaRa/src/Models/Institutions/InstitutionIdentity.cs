/*
 * Names and codes identifying an institution, its municipality and its administrative authority.
 */
namespace TellaRa.Models.Institutions
{
    public class InstitutionIdentity
    {
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public string MunicipalityCode { get; set; }
        public string MunicipalityName { get; set; }
        public AdministrativeAuthority AdministrativeAuthority { get; set; }
    }
}
