/*
 * Minimal institution reference holding only its name and code.
 */
namespace TellaRa.Models.Institutions
{
    public class SimpleInstitution
    {
        public string InstitutionName { get; set; }
        public string InstitutionCode { get; set; }
    }
}
