/*
 * Adds display strings to an event search result: the start is date plus time, the end drops its
 * date when it falls on the start's day, and the description is HTML-stripped.
 */
using TellaRa.Models.Search;
using TellaRa.Utils;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultEventViewModel
    : SearchResultEventItem
{
    public string To = "-";
    public string StartTime => $"{DateUtils.GetDate(StartDateTime)} {DateUtils.GetTime(StartDateTime)}";

    public string EndTime => StartDateTime.Date == EndDateTime.Date ?
        DateUtils.GetTime(EndDateTime)
        : $"{DateUtils.GetDate(EndDateTime)} {DateUtils.GetTime(EndDateTime)}";

    public string EventDateTime => $"{StartTime} {To} {EndTime}";

    public string ProcessedDescription => HtmlUtils.StripHtml(Description, true);
}
