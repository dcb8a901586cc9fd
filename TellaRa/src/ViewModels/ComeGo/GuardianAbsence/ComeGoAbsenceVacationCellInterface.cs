/*
 * Vacation cell contract: dynamic period, note and period access texts, static labels together
 * with its view model, an edit icon toggle and remark field visibility.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceVacationCellInterface
    {
        void SetDynamicTexts(string periodDates, string noteContent, string periodStringAccess);
        void SetEditIcon(bool isEditable);
        void SetStaticTexts(string period, string remark, ComeGoAbsenceVacationCellViewModel comeGoAbsenceVacationCellViewModel);
        void ShowRemarkField(bool show);
    }
}
