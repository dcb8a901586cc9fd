/*
 * Holds one section title and writes it to the header view as static text when the cell is
 * created.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public class ComeGoAbsenceBaseHeaderViewModel
    {
        private string _title;

        public ComeGoAbsenceBaseHeaderViewModel(string title)
        {
            _title = title;
        }

        public void CellCreated(ComeGoAbsenceBaseHeaderViewInterface cellViewInterface)
        {
            cellViewInterface.SetStaticText(_title);
        }
    }
}
