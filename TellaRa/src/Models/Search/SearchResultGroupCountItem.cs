/*
 * Holds one group-type count from search, keyed by a GroupTypeEnum value.
 */
using TellaRa.Enums.Gallery;
using TellaRa.Enums.Groups;

namespace TellaRa.Models.Search;

public class SearchResultGroupCountItem
{
    public string Name { get; set; }
    public int Count { get; set; }
    public GroupTypeEnum Key { get; set; }
}
