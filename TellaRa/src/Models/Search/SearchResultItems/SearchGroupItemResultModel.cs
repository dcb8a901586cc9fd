/*
 * Holds one group search result with its institution and name, and SearchGroupResultModel wraps an
 * array of these results.
 */
using TellaRa.Enums.Groups;
using TellaRa.Utils;

namespace TellaRa.Models.Search.SearchResultItems;
public class SearchGroupItemResultModel
{
    public string InstitutionCode { get; set; }
    public string InstitutionName { get; set; }
    public string Name { get; set; }
    public long Id { get; set; }
}
public class SearchGroupResultModel
{
    public SearchGroupItemResultModel[] Results { get; set; }
}
