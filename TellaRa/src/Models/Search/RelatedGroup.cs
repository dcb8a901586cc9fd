/*
 * Holds one group related to a profile, by numeric id and name.
 */
namespace TellaRa.Models.Search;

public class RelatedGroup
{
    public long Id { get; set; }
    public string Name { get; set; }
}
