/*
 * Adds display text to a post search result: the creator's name behind a translated "by" label,
 * HTML-stripped content and a date.
 */
using TellaRa.Models.Search;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultPostViewModel
    : SearchResultPostItem
{
    public string CreatorFullName => $"{"SEARCH_RESULT_MESSAGE_BY".Translate()} {Creator.FirstName} {Creator.LastName}";
    public string Date
    {
        get
        {
            // Both dates appear only when EditedAt is set, not default and later than PublishAt;
            // otherwise only the publish date is shown.
            if (EditedAt != null && EditedAt.Value != default && EditedAt.Value > PublishAt)
                return string.Format("SEARCH_RESULT_CREATED_AND_EDITED".Translate(), DateUtils.GetMediumDateFormat(PublishAt), DateUtils.GetMediumDateFormat(EditedAt));

            return DateUtils.GetMediumDateFormat(PublishAt);
        }
    }

    public string ContentWithoutHtml => Content.IsNotNullOrEmpty() ? HtmlUtils.StripHtml(Content) : string.Empty;
}
