/*
 * Contract for a header cell view that can be given text, made empty or reset.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

public interface OpeningHoursAndClosedDaysHeaderCellViewInterface
{
    void SetText(string header);

    void SetEmptyCell();

    void ResetCell();
}
