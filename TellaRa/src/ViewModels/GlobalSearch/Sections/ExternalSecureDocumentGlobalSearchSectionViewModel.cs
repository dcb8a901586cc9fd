/*
 * Section for external secure documents. Internal ones use the same item class, so this section
 * also filters on the result type.
 */
using System.Linq;
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections {
    public class ExternalSecureDocumentGlobalSearchSectionViewModel
        : GlobalSearchSectionViewModel<SearchResultSecureDocumentViewModel> {
        public ExternalSecureDocumentGlobalSearchSectionViewModel() : base(SearchResultItemType.ExternalSecureFile) {
        }

        /// <summary>
        /// Without the ExternalSecureFile filter, internal secure files in the same response would
        /// also land here. Matches are appended to the existing items.
        /// </summary>
        public override void AddSearchResponse(SearchResponse searchResponse) {
            var newItems = searchResponse.Results.OfType<SearchResultSecureFile>()
                                         .Where(x => x.SearchResultType == SearchResultItemType.ExternalSecureFile)
                                         .Select(x => new SearchResultSecureDocumentViewModel(x));
            this.Data.AddRange(newItems);
        }
    }
}
