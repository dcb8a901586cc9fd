/*
 * An internal secure document section that replaces the inherited mapping. It keeps only
 * secure-file results whose type is InternalSecureFile, wraps each in a
 * SearchResultSecureDocumentViewModel and appends them to Data.
 */
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public class InternalSecureDocumentGlobalSearchSectionViewModel
    : GlobalSearchSectionViewModel<SearchResultSecureDocumentViewModel>
{
    public InternalSecureDocumentGlobalSearchSectionViewModel()
        : base(SearchResultItemType.InternalSecureFile)
    {
    }

    public override void AddSearchResponse(SearchResponse searchResponse)
    {
        var resultItems = searchResponse.Results
            .OfType<SearchResultSecureFile>()
            .Where(x => x.SearchResultType == SearchResultItemType.InternalSecureFile)
            .Select(x => new SearchResultSecureDocumentViewModel(x));
        Data.AddRange(resultItems);
    }

}
