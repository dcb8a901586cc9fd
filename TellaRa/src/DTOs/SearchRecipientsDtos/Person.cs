/*
 * Recipient found by search: profile id, email, role text and institution code.
 */
namespace TellaRa.DTOs.SearchRecipientsDtos
{
    public class Person
    {
        public long ProfileId { get; set; }
        public string AulaEmail { get; set; }
        public string Role { get; set; }
        public string InstitutionCode { get; set; }
    }
}
