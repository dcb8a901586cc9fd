/*
 * Vacation header button: sets the create button title and receives its view model.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceVacationHeaderButtonInterface
    {
        void SetStaticButtonTexts(string createBtnTitle, ComeGoAbsenceVacationHeaderButtonViewModel comeGoAbsenceVacationHeaderViewModel);
    }
}
