using TellaRa.Enums.Search;
using TellaRa.Mapper;
using TellaRa.Models.Search;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

/// <summary>
/// Keeps the loaded items in Data, which stays non-null for the object's lifetime because only the
/// constructor assigns it.
/// </summary>
public abstract class GlobalSearchSectionViewModel<TData>
    : GlobalSearchSectionViewModel
{
    /// <summary>
    /// List of <typeparamref name="TData"/>
    /// </summary>
    public List<TData> Data { get; private set; }

    /// <summary>
    /// Count of the <see cref="Data"/>
    /// </summary>
    public override int DataCount => Data.Count;

    public GlobalSearchSectionViewModel(SearchResultItemType facet)
        : base(facet)
    {
        Data = new List<TData>();
    }

    /// <summary>
    /// Maps the results of the chosen facet to this section's items with the global search maps
    /// and appends them, so paged responses accumulate until Reset.
    /// </summary>
    public override void AddSearchResponse(SearchResponse searchResponse)
    {
        var newItems = (searchResponse?.Results ?? new List<SearchResultItem>())
            .Where(x => x != null)
            .Select(x => AutoMapperConfig.AulaMapper.Map<TData>(x));
        Data.AddRange(newItems);
    }

    public override object GetDataAt(int index)
    {
        return Data[index];
    }

    /// <summary>
    /// Removes the item from the list and decrements the total result count.
    /// </summary>
    /// <param name="row">The item to remove</param>
    /// <returns>The index of the item from the list. If the item isn't in the list, this will return -1</returns>
    public int RemoveItem(TData row)
    {
        // The index is taken before removal so the caller can remove the same row from a list
        // view.
        int index = Data.IndexOf(row);
        if (index != -1)
        {
            Data.Remove(row);
            // Only decremented when an item was actually found, so a repeat call for a row already
            // gone leaves the count unchanged.
            TotalResults -= 1;
        }

        return index;
    }

    /// <summary>
    /// Clears items, page and count together so a new query starts from page 0 with no stale hits.
    /// </summary>
    public override void Reset()
    {
        Data.Clear();
        PageNumber = 0;
        TotalResults = 0;
    }
}
