/*
 * Contract for a cell view that takes title and content text, each with its own accessibility
 * string.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

public interface OpeningHoursAndClosedDaysContentCellViewInterface
{
    void SetText(string title, string content, string titleAccessibility, string contentAccessibility);
}
