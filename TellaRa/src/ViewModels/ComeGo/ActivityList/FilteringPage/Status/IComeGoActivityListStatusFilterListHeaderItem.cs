/*
 * Status filter header row that holds its child rows as an array of inner items.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;

public interface IComeGoActivityListStatusFilterListHeaderItem : IComeGoActivityListStatusFilterListItem
{
    IComeGoActivityListStatusFilterListInnerItem[] ChildFilteringItems { get; }
}
