/*
 * Absence header view that receives its static title text.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceBaseHeaderViewInterface
    {
        void SetStaticText(string title);
    }
}
