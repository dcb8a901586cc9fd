/*
 * Names the profile that created a post search result.
 */
namespace TellaRa.Models.Search;

public class Creator
{
    public long ProfileId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}
