/*
 * A media section that, instead of the inherited mapping, keeps only SearchResultMediaItem results
 * and wraps each through the SearchResultMediaViewModel constructor that copies its fields,
 * appending them to Data.
 */
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public class MediaGlobalSearchSectionViewModel : GlobalSearchSectionViewModel<SearchResultMediaViewModel>
{
    public MediaGlobalSearchSectionViewModel() : base(SearchResultItemType.Media)
    {
    }

    public override void AddSearchResponse(SearchResponse searchResponse)
    {
        var resultItems = searchResponse.Results.OfType<SearchResultMediaItem>().Select(x => new SearchResultMediaViewModel(x));
        Data.AddRange(resultItems);
    }
}
