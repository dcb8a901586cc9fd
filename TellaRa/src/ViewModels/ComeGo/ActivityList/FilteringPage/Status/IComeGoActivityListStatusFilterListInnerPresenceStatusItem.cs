/*
 * Inner status filter row that carries a settable presence status value.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;

public interface IComeGoActivityListStatusFilterListInnerPresenceStatusItem : IComeGoActivityListStatusFilterListInnerItem
{
    PresenceStatusEnum PresenceStatusEnum { get; set; }
}
