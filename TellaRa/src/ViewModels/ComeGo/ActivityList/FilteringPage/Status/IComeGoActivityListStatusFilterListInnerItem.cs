/*
 * Status filter inner row that links back to its parent header row.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;

public interface IComeGoActivityListStatusFilterListInnerItem : IComeGoActivityListStatusFilterListItem
{
    IComeGoActivityListStatusFilterListHeaderItem ParentItem { get; }
}
