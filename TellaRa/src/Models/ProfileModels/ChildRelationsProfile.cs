/*
 * A plain record of a person related to a child: profile id, names, institution code, role and
 * email.
 */
namespace TellaRa.Models.ProfileModels
{
    public class ChildRelationsProfile
    {
        public long ProfileId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string InstitutionCode { get; set; }
        public string Role { get; set; }
        public string AulaEmail { get; set; }
    }
}
