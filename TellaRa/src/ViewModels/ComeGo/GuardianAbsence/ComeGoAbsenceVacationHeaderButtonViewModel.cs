/*
 * Drives the create-vacation button at the top of the vacation section. CellCreated gives its view
 * the translated title and a reference to this model, and a click is passed to the page view
 * model, which asks the page view to open vacation creation.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public class ComeGoAbsenceVacationHeaderButtonViewModel : ComeGoAbsenceBaseCellViewModel
    {
        private string _createBtnTitle;
        private ComeGoAbsencePageViewModel _comeGoAbsencePageViewModel;
        private ComeGoAbsenceVacationHeaderButtonInterface _cellViewInterface;

        public ComeGoAbsenceVacationHeaderButtonViewModel(string createBtnTitle, ComeGoAbsencePageViewModel comeGoAbsencePageViewModel)
        {
            this._createBtnTitle = createBtnTitle;
            this._comeGoAbsencePageViewModel = comeGoAbsencePageViewModel;
        }
        public void CellCreated(ComeGoAbsenceVacationHeaderButtonInterface cellViewInterface)
        {
            this._cellViewInterface = cellViewInterface;
            this._cellViewInterface.SetStaticButtonTexts(this._createBtnTitle, this);
        }

        public void CreateBtnClicked()
        {
            this._comeGoAbsencePageViewModel.CreateVacation();
        }
    }
}
