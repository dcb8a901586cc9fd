/*
 * Wraps a common-file search result for display. IsEnabled holds only when AttachmentDomainService
 * reports the file's scanning status as available or bypassed. The title and institution name come
 * either plain or run through HtmlUtils.HighlightedString with the search text. The created date
 * string is the translated label followed by day and year.
 */
using TellaRa.DomainService.Attachment;
using TellaRa.Models.Search;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultCommonFileViewModel
{
    public SearchResultCommonFile CommonFile { get; }

    public SearchResultCommonFileViewModel(SearchResultCommonFile commonFile)
    {
        CommonFile = commonFile;
    }

    public bool IsEnabled => AttachmentDomainService.IsScanningStatusAvailableOrBypassed(CommonFile.ScanningStatus);
    public string Title => CommonFile.Title;
    public string InstitutionName => CommonFile.InstitutionName;

    public string GetTitle(string searchText)
    {
        return HtmlUtils.HighlightedString(CommonFile.Title, searchText);
    }

    public string GetInstitutionName(string searchText)
    {
        return HtmlUtils.HighlightedString(CommonFile.InstitutionName, searchText);
    }

    public string GetCreatedDateString => $"{"SERCH_CREATED".Translate()} {DateUtils.GetDateAndYear(CommonFile.Created)}";
}
