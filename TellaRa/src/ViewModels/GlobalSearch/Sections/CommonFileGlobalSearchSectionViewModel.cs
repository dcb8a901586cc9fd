/*
 * Section for common files. It keeps only the common-file results from each response and wraps
 * each one in a SearchResultCommonFileViewModel.
 */
using System.Linq;
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections {
    public class CommonFileGlobalSearchSectionViewModel : GlobalSearchSectionViewModel<SearchResultCommonFileViewModel> {
        public CommonFileGlobalSearchSectionViewModel() : base(SearchResultItemType.CommonFile) {
        }

        /// <summary>
        /// Appends instead of replacing, so items from later pages are added after earlier ones.
        /// </summary>
        public override void AddSearchResponse(SearchResponse searchResponse) {
            var newItems = searchResponse.Results.OfType<SearchResultCommonFile>().Select(x =>
                new SearchResultCommonFileViewModel(x));
            this.Data.AddRange(newItems);
        }
    }
}
