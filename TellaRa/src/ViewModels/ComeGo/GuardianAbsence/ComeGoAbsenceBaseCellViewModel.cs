/*
 * Base state for absence cells: placeholder text plus a flag marking a no-data cell.
 * NoDataCellCreated writes that stored text to the view.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public abstract class ComeGoAbsenceBaseCellViewModel
    {
        public bool IsNoDataCell;
        
        public string NoDataCellText;
        
        /// <summary>
        /// Leaves the flag false and the text null.
        /// </summary>
        public ComeGoAbsenceBaseCellViewModel() 
        {
        }
        
        public ComeGoAbsenceBaseCellViewModel(string noDataCellText, bool isNoDataCell)
        {
            NoDataCellText = noDataCellText;
            IsNoDataCell = isNoDataCell;
        }

        public void NoDataCellCreated(ComeGoAbsenceBaseCellInterface cellViewInterface)
        {
            cellViewInterface.SetStaticText(NoDataCellText);
        }
    }
}
