/*
 * Adds display text to a message search result: AuthorText is empty for a blank author, otherwise
 * a translated "by" label, the author and the latest send date, and MessageToDisplay is the
 * HTML-stripped message or empty.
 */
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultMessageViewModel
    : SearchResultMessageItemSimple
{

    public string AuthorText => !string.IsNullOrWhiteSpace(Author) ? $"{"SEARCH_RESULT_MESSAGE_BY".Translate()} {Author}, {Date}" : string.Empty;
    public string MessageToDisplay => !string.IsNullOrEmpty(Message) ? HtmlUtils.StripHtml(Message) : string.Empty;

    private string Date
    {
        get
        {
            if (!LatestMessageSendTime.HasValue)
            {
                return string.Empty;
            }

            return DateUtils.GetDateAndYear(LatestMessageSendTime.Value);
        }
    }
}
