/*
 * Contract for a vacation registration cell that receives its texts, accessibility variants,
 * institution picture and click callback in one call.
 */
namespace TellaRa.ViewModels.VacationRegistrationOverview.Cell;

public interface IVacationRegistrationOverviewCellInterface
{
    void SetTextAndImage(string title, string departmentAndGroup, string periode,
        string deadline, Action cellClicked, string periodeAccessibillity, string deadlineAccessibillity, ImageViewModel institutionPicture);
}
