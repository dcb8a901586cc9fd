/*
 * A common inbox found by search, with its id, score and email.
 */
namespace TellaRa.Models.Search;

public class SearchResultCommonInboxItem : SearchResultItem
{
    public long Id { get; set; }
    public float Score { get; set; }
    public string AulaEmail { get; set; }
}
