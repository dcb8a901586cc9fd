/*
 * A post section that uses the inherited mapping of each non-null result into a
 * SearchResultPostViewModel.
 */
using TellaRa.Enums.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public class PostGlobalSearchSectionViewModel : GlobalSearchSectionViewModel<SearchResultPostViewModel>
{
    public PostGlobalSearchSectionViewModel() : base(SearchResultItemType.Post)
    {
    }
}
