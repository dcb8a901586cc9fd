/*
 * Holds a recipient search reply whose mixed Results list is split by type into groups, profiles
 * and common inboxes. Each getter filters the list again and returns a new list.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Search;
using Newtonsoft.Json;

namespace TellaRa.Models.SearchRecipients;

public class SearchRecipientResponse
{
    public SearchRecipientResponse()
    {
        Results = new List<SearchResultItem>();
        TotalHits = 0;
    }
    
    public int TotalHits { get; set; }

    /// <summary>
    /// Json.NET skips Results, so it stays empty until it is filled separately.
    /// </summary>
    [JsonIgnore]
    public List<SearchResultItem> Results { get; set; }

    /// <summary>
    /// Only items of exactly these subclasses or their descendants are kept, so other profile
    /// result types are left out.
    /// </summary>
    public List<SearchResultGroupItem> Groups => Results.Where(item => item is SearchResultGroupItem).Cast<SearchResultGroupItem>().ToList();

    public List<SearchResultProfileItemFindRecipients> Profiles => Results.Where(item => item is SearchResultProfileItemFindRecipients)
                                                         .Cast<SearchResultProfileItemFindRecipients>().ToList();
    public List<SearchResultCommonInboxItem> CommonInboxes => Results.OfType<SearchResultCommonInboxItem>().ToList();
}
