/*
 * Holds a global search reply: the total hit count, counts per document type and per group type,
 * and the result items. GetFacetCounts returns the document-type counts in a fixed order, and
 * GetFacetCountsForGroup removes the profile entry from that list.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Document;
using TellaRa.Enums.Search;
using TellaRa.Utils;
using Newtonsoft.Json;

namespace TellaRa.Models.Search;

public class SearchResponse
{
    public int TotalSize { get; set; }
    public List<SearchResultCountItem> DocTypeCount { get; set; }
    public List<SearchResultGroupCountItem> GroupTypeCount { get; set; }
    
    /// <summary>
    /// Json.NET skips this list, so it keeps the empty list set by the constructor until other code
    /// fills it.
    /// </summary>
    [JsonIgnore]
    public List<SearchResultItem> Results { get; set; }

    public List<SearchResultCountItem> GetFacetCounts
    {
        get
        {
            var filterProfiles = new List<SearchResultCountItem>();

            // This list fixes the order of the returned counts, and a type the server reports that
            // is not listed here is dropped.
            var docTypeToFind = new List<SearchResultItemType>
            {
                SearchResultItemType.Profile,
                SearchResultItemType.Child,
                SearchResultItemType.Employee,
                SearchResultItemType.Group,
                SearchResultItemType.Guardian,
                SearchResultItemType.Event,
                SearchResultItemType.Post,
                SearchResultItemType.CommonFile,
                SearchResultItemType.InternalSecureFile,
                SearchResultItemType.ExternalSecureFile,
                SearchResultItemType.ThreadMessage,
                SearchResultItemType.Media
            };
            foreach (var type in docTypeToFind)
            {
                // DocTypeCount must not be null, and SingleOrDefault throws if the server sends
                // two counts of the same type.
                var filterDoc = DocTypeCount.SingleOrDefault(arg => arg.Type == type);
                if (filterDoc != null)
                    filterProfiles.Add(filterDoc);
            }

            return filterProfiles;
        }
    }
    
    /// <summary>
    /// Keeps the same order as GetFacetCounts but without the Profile entry.
    /// </summary>
    public List<SearchResultCountItem> GetFacetCountsForGroup => GetFacetCounts?.Where(item => item.Type != SearchResultItemType.Profile)?.ToList();

    public SearchResponse()
    {
        Results = new List<SearchResultItem>();
    }
}
