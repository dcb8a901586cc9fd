/*
 * Backs one vacation announcement row. The page view model builds it with the announcement, its
 * child and the domain service. The table calls CellCreated to push texts into the row's view, and
 * CellClicked sends the vacation id and child back through the page view model's navigation. A
 * second constructor makes a text-only no-data row.
 */
using TellaRa.Utils;
using TellaRa.DTOs.ComeGo;
using System.Threading.Tasks;
using I18NPortable;
using TellaRa.DataManager;
using TellaRa.ServiceManagers;
using TellaRa.DomainService.ComeGo.AbsencePage;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    /*
     * This ViewModel just binds the view and the model. There should be an interface associated with this that
     * the ViewModel uses to pass data to the View. 
     */
    public class ComeGoAbsenceVacationCellViewModel : ComeGoAbsenceBaseCellViewModel
    {
        private VacationAnnouncementDto _vacationAnnouncementDto;
        private ComeGoAbsencePageViewModel _comeGoAbsencePageViewModel;
        private ComeGoAbsenceVacationCellInterface _cellViewInterface;
        private ComeGoAbsenceDomainServiceInterface _absenceDomainService;

        private ParentDailyOverviewInstitutionProfileDto _child;


        private static string VACATION_PERIOD => "MOBILE_PRESENCE_VACATION_PERIOD".Translate();
        private static string VACATION_NOTE => "MOBILE_PRESENCE_VACATION_NOTE_TITLE".Translate();
        private static string COME_GO_VACATION_REGISTRATION_TO => "COME_GO_VACATION_REGISTRATION_TO".Translate();

        /// <summary>
        /// Leaves the announcement, child and domain service unset, so these rows must go through
        /// NoDataCellCreated, never CellCreated.
        /// </summary>
        public ComeGoAbsenceVacationCellViewModel(string noDataCellText, bool isNoDataCell) : base(noDataCellText, isNoDataCell)
        { }

        public ComeGoAbsenceVacationCellViewModel(ComeGoAbsencePageViewModel comeGoAbsencePageViewModel, VacationAnnouncementDto vacationAnnouncementDto, ParentDailyOverviewInstitutionProfileDto child, ComeGoAbsenceDomainServiceInterface absenceDomainService)
        {
            this._comeGoAbsencePageViewModel = comeGoAbsencePageViewModel;
            this._vacationAnnouncementDto = vacationAnnouncementDto;
            this._absenceDomainService = absenceDomainService;
            this._child = child;
        }
        public void CellCreated(ComeGoAbsenceVacationCellInterface cellViewInterface)
        {
            this._cellViewInterface = cellViewInterface;
            var period = this._absenceDomainService.GetPeriodString(_vacationAnnouncementDto.StartDate, _vacationAnnouncementDto.EndDate);
            // A one-day vacation (StartDate equal to EndDate) shows a single date, with null
            // turned into an empty string. Otherwise the text is the start date, the translated
            // "to" word, then the end date.
            var dateRegistered = _vacationAnnouncementDto.StartDate == _vacationAnnouncementDto.EndDate ?
                DateUtils.GetDateAndYear(this._vacationAnnouncementDto.StartDate) ?? ""
                : $"{DateUtils.GetDateAndYear(this._vacationAnnouncementDto.StartDate)} {COME_GO_VACATION_REGISTRATION_TO} {DateUtils.GetDateAndYear(this._vacationAnnouncementDto.EndDate)}";
            

            // Passes this cell along with the static texts, so the view keeps a reference back to
            // it.
            this._cellViewInterface.SetStaticTexts(VACATION_PERIOD, VACATION_NOTE, this);
            this._cellViewInterface.SetEditIcon(this._vacationAnnouncementDto.IsEditable);
            // The remark field is shown only when the description is non-empty.
            this._cellViewInterface.ShowRemarkField(!string.IsNullOrEmpty(this._vacationAnnouncementDto.Description));
            this._cellViewInterface.SetDynamicTexts(period, this._vacationAnnouncementDto.Description, dateRegistered);
        }
        public async Task CellClicked()
        {
            this._comeGoAbsencePageViewModel.GoToVacation(this._vacationAnnouncementDto.VacationId, this._child);
        }
    }
}
