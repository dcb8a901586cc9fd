/*
 * Holds a section heading for the opening-hours list and applies it when the cell's view is
 * created. A null or empty heading turns the cell into an empty cell instead of showing text.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays
{
    public class OpeningHoursAndClosedDaysHeaderCellViewModel : BaseViewModel
    {
        private string _header;
        private OpeningHoursAndClosedDaysHeaderCellViewInterface _cellViewInterface;
        
        public OpeningHoursAndClosedDaysHeaderCellViewModel(string header)
        {
            _header = header;
        }
        
        public void CellCreated(OpeningHoursAndClosedDaysHeaderCellViewInterface cellViewInterface)
        {
            _cellViewInterface = cellViewInterface;

            if (string.IsNullOrEmpty(_header))
            {
                _cellViewInterface.SetEmptyCell();
                return;
            }

            // ResetCell runs only on the non-empty path, right before the heading text is set.
            _cellViewInterface.ResetCell();
            _cellViewInterface.SetText(_header);
        }
    }
}
