/*
 * Child sub-header cell in the absence list: name, metadata and picture.
 */
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsenceChildSubHeaderCellInterface
    {
        void SetTextAndImage(string name, string metadata, ImageViewModel profilePicture);
    }
}
