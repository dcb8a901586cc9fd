/*
 * Phone variant of the week-overview child cell. It turns presence details into a one-line
 * arrival/departure text, pushes all display data to the phone cell view when that cell is
 * created, and forwards cell taps to the phone view's times page. The closed-day flag only affects
 * the gray state computed when the cell is created.
 */
using System;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell
{
    public class ComeGoEmployeeWeekChildCellPhoneViewModel : ComeGoEmployeeWeekChildCellBaseViewModel
    {
        public static string CONTENT_SETUP => "COME_GO_WEEKLY_OVERVIEW_PHONE_CONTENT_PRESENT_SETUP".Translate();

        public static string CONTENT_SETUP_NO_END_TIME =>
            "COME_GO_WEEKLY_OVERVIEW_PHONE_CONTENT_PRESENT_SETUP_WITHOUT_END_TIME".Translate();

        private IComeGoEmployeeWeekOverviewViewPhoneInterface _phoneViewInterface;
        private bool _isClosedDay;

        public ComeGoEmployeeWeekChildCellPhoneViewModel(
            EmployeeWeekOverviewChildActivitiesDto childActivityDto,
            IComeGoEmployeeDashboardWeekOverviewDomainService weekOverviewDomainService,
            IComeGoEmployeeWeekOverviewViewPhoneInterface phoneViewInterface, bool isClosedDay) : base(childActivityDto, weekOverviewDomainService)
        {
            _phoneViewInterface = phoneViewInterface;
            _isClosedDay = isClosedDay;
        }

        /// <summary>
        /// Passes _isClosedDay to the gray check where the base constructor passes false.
        /// </summary>
        public void PhoneCellCreated(IComeGoEmployeeWeekPhoneCellInterface cellViewInterface) => cellViewInterface.SetTextAndImage(NameText, MetadataText, ContentText, ProfilePicture,
            _enployeeDashboardDomainService.CheckIfCellShouldBeGray(Type, _isClosedDay), ActivityDto, CellClicked);

        /// <summary>
        /// Runs from the base constructor, before _phoneViewInterface and _isClosedDay are
        /// assigned. presentDto is dereferenced in the first check, so it must not be null.
        /// </summary>
        public override void SetContentString(ComeGoEmployeeWeekOverviewPresenceDetailsDto presentDto)
        {
            // If either time's tense is notSpecified, a new domain service instance builds the
            // text and the rest of the method is skipped.
            if (presentDto.EndTime?.Tense == ComGoEmployeeWeekOverviewTenseEnum.notSpecified ||
                presentDto.StartTime?.Tense == ComGoEmployeeWeekOverviewTenseEnum.notSpecified)
            {
                ContentText = new ComeGoEmployeeDashboardWeekOverviewDomainService()
                    .GetContentStringWithDefaultTime(presentDto);
                return;
            }

            // Only the present tense picks the present wording; a past tense or a missing time
            // both fall back to the past wording.
            var arriveValue = presentDto?.StartTime?.Tense == ComGoEmployeeWeekOverviewTenseEnum.present
                ? ARRIVE_PRESENT_TENSE
                : ARRIVE_PAST_TENSE;
            var departureValue = presentDto.EndTime?.Tense == ComGoEmployeeWeekOverviewTenseEnum.present
                ? DEPARTURE_PRESENT_TENSE
                : DEPARTURE_PAST_TENSE;

            bool isPresentRegistrationEntryTimeDefaultTime = ActivityDto?.PresenceRegistrationIsDefaultEntryTime == true;
            bool isPresentRegistrationExitTimeDefaultTime = ActivityDto?.PresenceRegistrationIsDefaultExitTime == true;

            // When both times are default there is no text. When only one is default, the other,
            // real time is shown if its timestamp exists; otherwise control falls through to the
            // combined formats below.
            if (isPresentRegistrationEntryTimeDefaultTime && isPresentRegistrationExitTimeDefaultTime)
            {
                ContentText = string.Empty;
                return;
            }
            
            if (!isPresentRegistrationEntryTimeDefaultTime && isPresentRegistrationExitTimeDefaultTime)
            {
                if (presentDto.StartTime?.Timestamp != null)
                {
                    ContentText = string.Format("ACTIVITY_LIST_CURRENT_ACTIVITY_GENERIC_TEXT".Translate(),
                        arriveValue, presentDto.StartTime.Timestamp);
                    return;
                }
            }

            if (!isPresentRegistrationExitTimeDefaultTime && isPresentRegistrationEntryTimeDefaultTime)
            {
                if (presentDto.EndTime?.Timestamp != null)
                {
                    ContentText = string.Format("ACTIVITY_LIST_CURRENT_ACTIVITY_GENERIC_TEXT".Translate(),
                        departureValue, presentDto.EndTime.Timestamp);
                    return;
                }
            }

            // For example, start tense past, end tense present, neither time default and an end
            // timestamp set: CONTENT_SETUP gets ARRIVE_PAST_TENSE, the start timestamp,
            // DEPARTURE_PRESENT_TENSE and the end timestamp. Without an end timestamp the
            // no-end-time format is used, and StartTime must then be non-null.
            if (presentDto != null && presentDto.EndTime?.Timestamp != null)
            {
                ContentText = string.Format(CONTENT_SETUP, arriveValue, presentDto.StartTime?.Timestamp, departureValue, presentDto.EndTime.Timestamp);
            }
            else
            {
                ContentText = string.Format(CONTENT_SETUP_NO_END_TIME, arriveValue, presentDto.StartTime.Timestamp);
            }
        }

        public override void CellClicked(DateTime date, EmployeeWeekOverviewChildActivitiesDto activity,
            int selectedIndex)
            => _phoneViewInterface.OpenTimesPage(date, activity, selectedIndex);

        public override void PresenceLabelClicked(DateTime date)
        {
            // Empty on purpose
        }
    }
}
