/*
 * Contract for a daily overview view that extends IProgressBar. It binds data, reloads a single
 * item, and navigates to pick-up or spare-time forms.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public interface IParentsDailyOverview : IProgressBar
{
    void ReloadItemHandler(ParentsDailyOverviewItemViewModel itemViewModel);
    void BindDataToView();
    /// <summary>
    /// The flag is passed through as given, and the interface sets no rule tying it to particular
    /// pickUpType values.
    /// </summary>
    void NavigateToPickUpInfoForm(ParentsDailyOverviewItemViewModel itemViewModel,
        ActivityTypeEnum pickUpType, bool shouldShowExitTimeAndRemark);
    /// <summary>
    /// Takes the argument type nested in SpareTimeActivityFormPageViewModel, so this interface
    /// depends on that class.
    /// </summary>
    void NavigateToSpareTimeActivity(
        SpareTimeActivityFormPageViewModel.SpareTimeActivityFormArgument argument);
}
