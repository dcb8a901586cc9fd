/*
 * Builds a child sub-header cell from a daily overview profile DTO. It copies the name and
 * metadata and wraps the profile in a picture view model at construction, then hands all three to
 * the view once the cell is created.
 */
using TellaRa.DTOs.ComeGo;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public class ComeGoAbsenceChildSubHeaderCellViewModel : ComeGoAbsenceBaseCellViewModel
    {
        private ComeGoAbsenceChildSubHeaderCellInterface _cellInterface;
        private string _name;
        private string _metadata;
        private ImageViewModel _profilePicture;
        
        public ComeGoAbsenceChildSubHeaderCellViewModel(ParentDailyOverviewInstitutionProfileDto child) 
        {
            _name = child.Name;
            _metadata = child.Metadata;
            _profilePicture = new ImageViewModel(child);
        }

        public void CellCreated(ComeGoAbsenceChildSubHeaderCellInterface cellViewInterface)
        {
            _cellInterface = cellViewInterface;
            _cellInterface.SetTextAndImage(_name, _metadata, _profilePicture);
        }
    }
}
