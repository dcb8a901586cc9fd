/*
 * Inner status filter row that carries a settable location id.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;

public interface IComeGoActivityListStatusFilterListInnerLocationItem : IComeGoActivityListStatusFilterListInnerItem
{
    long LocationId { get; set; }
}
