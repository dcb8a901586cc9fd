/*
 * Absence cell that receives a static text for when there is no data.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceBaseCellInterface
    {
        void SetStaticText(string noDataCellText);
    }
}
