/*
 * Section for event results. It sets only the Event item type and leaves the handling of responses
 * to the base section.
 */
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections {
    public class EventGlobalSearchSectionViewModel
        : GlobalSearchSectionViewModel<SearchResultEventViewModel> {
        public EventGlobalSearchSectionViewModel() : base(SearchResultItemType.Event) {
        }
    }
}
