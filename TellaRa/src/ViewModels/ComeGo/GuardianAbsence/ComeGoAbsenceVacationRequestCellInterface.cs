/*
 * Vacation request cell. It takes dynamic title, guardian note, period and deadline texts plus
 * their access variants, and static labels together with its view model. It also toggles the edit
 * icon, missing-answer alert, deadline field and remark field.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceVacationRequestCellInterface
    {
        void SetDynamicTexts(string contentTitle, string noteToGuardian, string contentPeriod, string responseDeadline, string contentPeriodAccess, string responseDeadlineAccess);
        void SetStaticTexts(string period, string deadline, string answerNeeded, string remark, ComeGoAbsenceVacationRequestCellViewModel vacationRequestCellViewModel);
        void ShowEditIcon(bool isEditable);
        void ShowNeedAnswerAlert(bool isMissingAnswer);
        void ShowDeadlineField(bool show);
        void ShowRemarkField(bool show);
    }
}
