/*
 * Administrative authority with its id, its name and an array of institution codes.
 */
namespace TellaRa.Models.Institutions
{
    public class AdministrativeAuthority
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string[] InstitutionCodes { get; set; }
    }
}
