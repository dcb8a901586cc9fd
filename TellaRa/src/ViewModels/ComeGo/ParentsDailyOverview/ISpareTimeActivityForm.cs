/*
 * Contract for a spare-time activity form view with a progress bar, data binding and dismissal.
 */
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public interface ISpareTimeActivityForm : IProgressBar
{
    void BindData();
    void DismissPage();
}
