/*
 * Base for one section of global search results, tied to a facet. Subclasses hold the items,
 * append them from each SearchResponse and clear them on Reset. InterceptSearchParams lets a
 * section adjust the request. UpdateTotalResult stores what GetTotalResultsFromResponse derives,
 * by default the count of the facet matching Facet, or 0 when none does.
 */
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Utils;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public abstract class GlobalSearchSectionViewModel
{
    public SearchResultItemType Facet { get; set; }
    public abstract void AddSearchResponse(SearchResponse searchResponse);
    public int PageNumber { get; set; }
    public virtual int TotalResults { get; set; }
    public abstract int DataCount { get; }
    public abstract object GetDataAt(int index);

    /// <summary>
    /// e.g. 12 results gives the facet's name in upper case followed by "(12)".
    /// </summary>
    public virtual string FacetTitle => $"{GlobalSearchUtils.StringFromSearchResultItemType(Facet).ToUpper()} ({TotalResults})";

    public GlobalSearchSectionViewModel(SearchResultItemType facet)
    {
        Facet = facet;
    }

    ~GlobalSearchSectionViewModel()
    {
    }

    public virtual void InterceptSearchParams(GlobalSearchParameters searchParams)
    {
    }

    public void UpdateTotalResult(SearchResponse response, GlobalSearchParameters searchParams)
    {
        TotalResults = GetTotalResultsFromResponse(response, searchParams);
    }

    protected virtual int GetTotalResultsFromResponse(SearchResponse response, GlobalSearchParameters searchParams)
    {
        return response.GetFacetCounts.FirstOrDefault(x => x.Type == Facet)?.Count ?? 0;
    }

    public abstract void Reset();
}
