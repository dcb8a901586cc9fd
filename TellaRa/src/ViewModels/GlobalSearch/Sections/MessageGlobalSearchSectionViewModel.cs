/*
 * A thread message section that uses the inherited mapping of each non-null result into a
 * SearchResultMessageViewModel.
 */
using TellaRa.Enums.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public class MessageGlobalSearchSectionViewModel : GlobalSearchSectionViewModel<SearchResultMessageViewModel>
{
    public MessageGlobalSearchSectionViewModel() : base(SearchResultItemType.ThreadMessage)
    {
    }

}
