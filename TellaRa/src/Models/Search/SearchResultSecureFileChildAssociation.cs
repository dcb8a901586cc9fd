/*
 * A child linked to a secure file, where DisplayName joins first and last name with one space.
 */
namespace TellaRa.Models.Search;

public class SearchResultSecureFileChildAssociation
{
    public long ProfileId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string DisplayName => FirstName + " " + LastName;
}
