/*
 * Contract for a pick-up info form view with a progress bar, data binding, binding of
 * responsible-specific views, and dismissal.
 */
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public interface IPickUpInfoForm : IProgressBar
{
    void BindData();
    void BindPickUpResponsiblesSpecificViews();
    void DismissPage();
}
