/*
 * View model for one cell in a guardian's absence page that shows a vacation registration request,
 * or a no-data placeholder. The placeholder constructor only hands text to the base class. The
 * data constructor keeps the page view model, the registration DTO, the child and the domain
 * service. When the view creates the cell, CellCreated must be called first. It builds the period,
 * deadline and date texts from the DTO and tells the view which fields and alerts to show. A click
 * then asks the page view model to edit the registration by its response id.
 */
using TellaRa.DomainService.ComeGo.AbsencePage;
using TellaRa.DTOs.ComeGo;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public class ComeGoAbsenceVacationRequestCellViewModel : ComeGoAbsenceBaseCellViewModel
    {
        private ComeGoAbsencePageViewModel _comeGoAbsencePageViewModel;
        private VacationRegistrationDto _vacationRegistrationDto;
        private ComeGoAbsenceVacationRequestCellInterface _cellViewInterface;
        private ComeGoAbsenceDomainServiceInterface _absenceDomainService;
        private ParentDailyOverviewInstitutionProfileDto _child;

        /// <summary>
        /// Expression-bodied properties, so each read translates the key again rather than caching
        /// the text.
        /// </summary>
        private static string PERIOD => "MOBILE_PRESENCE_VACATION_PERIOD".Translate();
        private static string DEADLINE => "MOBILE_PRESENCE_VACATION_REGISTRATION_DEADLING".Translate();
        private static string ANSWER_NEEDED => "MOBILE_PRESENCE_VACATION_REGISTRATION_ANSWER_NEEDED".Translate();
        private static string REMARK => "MOBILE_PRESENCE_VACATION_NOTE".Translate();
        private static string COME_GO_VACATION_REGISTRATION_TO => "COME_GO_VACATION_REGISTRATION_TO".Translate();

        /// <summary>
        /// Placeholder cell. The fields stay unset, so CellCreated and CellClicked must not be used
        /// on it.
        /// </summary>
        public ComeGoAbsenceVacationRequestCellViewModel(string noDataCellText, bool isNoDataCell)
            : base(noDataCellText, isNoDataCell)
        {
        }

        public ComeGoAbsenceVacationRequestCellViewModel(ComeGoAbsencePageViewModel comeGoAbsencePageViewModel,
            VacationRegistrationDto vacationRegistrationDto, ParentDailyOverviewInstitutionProfileDto child,
            ComeGoAbsenceDomainServiceInterface absenceDomainService)
        {
            _comeGoAbsencePageViewModel = comeGoAbsencePageViewModel;
            _vacationRegistrationDto = vacationRegistrationDto;
            _absenceDomainService = absenceDomainService;
            _child = child;
        }

        public void CellCreated(ComeGoAbsenceVacationRequestCellInterface cellViewInterface)
        {
            _cellViewInterface = cellViewInterface;

            string vacationPeriodString = _absenceDomainService.GetPeriodString(_vacationRegistrationDto.StartDate,
                _vacationRegistrationDto.EndDate);
            // A missing deadline leaves this null, and the deadline field is then hidden further
            // down. Otherwise the date is formatted as day-month-year.
            string vacationDeadlineText = _vacationRegistrationDto.ResponseDeadline?.ToString("dd-MM-yyyy");
            // A one-day vacation shows only the start date, or empty text if formatting gives
            // null. A longer one shows the start date, the translated "to" word and the end date.
            string startDateText = _vacationRegistrationDto.StartDate == _vacationRegistrationDto.EndDate
                ? (DateUtils.GetDateAndYear(_vacationRegistrationDto.StartDate) ?? "")
                : $"{DateUtils.GetDateAndYear(_vacationRegistrationDto.StartDate)} " +
                  $"{COME_GO_VACATION_REGISTRATION_TO} {DateUtils.GetDateAndYear(_vacationRegistrationDto.EndDate)}";
            // Despite its name, this text comes from the response deadline, not the end date.
            string endDateText = DateUtils.GetDateAndYear(_vacationRegistrationDto.ResponseDeadline);

            // Passes itself so the view can call CellClicked.
            _cellViewInterface.SetStaticTexts(PERIOD, DEADLINE, ANSWER_NEEDED, REMARK, this);
            _cellViewInterface.ShowDeadlineField(vacationDeadlineText != null);
            _cellViewInterface.ShowRemarkField(!string.IsNullOrEmpty(_vacationRegistrationDto.NoteToGuardian));
            // The edit icon is shown for every registration cell.
            _cellViewInterface.ShowEditIcon(true);
            _cellViewInterface.ShowNeedAnswerAlert(_vacationRegistrationDto.IsMissingAnswer);
            _cellViewInterface.SetDynamicTexts(_vacationRegistrationDto.Title,
                _vacationRegistrationDto.NoteToGuardian, vacationPeriodString, vacationDeadlineText,
                startDateText, endDateText);
        }

        public void CellClicked()
        {
            // Only the response id is passed on, and the page view model does the editing.
            _comeGoAbsencePageViewModel.EditVacationRegistration(_vacationRegistrationDto.ResponseId);
        }
    }
}
