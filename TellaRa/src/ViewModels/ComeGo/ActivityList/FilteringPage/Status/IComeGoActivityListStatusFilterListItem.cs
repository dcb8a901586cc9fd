/*
 * Base status filter row: text, indent level and a white background flag.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;

public interface IComeGoActivityListStatusFilterListItem
{
    string Text { get; }
    int IndentLevel { get; }
    bool UseWhiteBackground { get; }
}
