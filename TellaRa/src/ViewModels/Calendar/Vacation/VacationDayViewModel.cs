/*
 * Represents one day of vacation registrations. The children's responses are grouped by
 * VacationResponseStatusEnum into counts for an overview text and into three filtered lists for a
 * table handler. Date is used to build ShownDate, which is returned with its first letter
 * capitalized.
 */
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.Utils;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Calendar.Vacation
{
    public class VacationDayViewModel
    {
        public DateTime Date { get; set; }
        public List<VacationChildrenDto> Children { get; set; }
        public static string VACATION_REGISTRATION_OVERVIEW => I18N.Current.Translate("CALENDAR_VACATION_EVENT_REGISTRATIONS_OVERVIEW");
        public int ChildrenTotal { get; set; }

        /// <summary>
        /// Counts children who haven't decided yet: those whose status is the enum's default value
        /// or PendingAnswer.
        /// </summary>
        private int ChildrenGoingToSchool => Children.Count(x => x.Status == default(VacationResponseStatusEnum) || x.Status == VacationResponseStatusEnum.PendingAnswer);

        /// <summary>
        /// Fills the overview template with three counts in this order: coming, not coming,
        /// pending. For example, 5 children with 3 IsComing, 1 IsNotComing and 1 PendingAnswer give
        /// the arguments 3, 1, 1. Children must not be null.
        /// </summary>
        public string VacationCellOverviewText => string.Format(I18N.Current.Translate("COME_GO_VIEW_VACATION_REQUEST_OVERVIEW_TEXT"),
            Children.Count(x => x.Status == VacationResponseStatusEnum.IsComing),
            Children.Count(x => x.Status == VacationResponseStatusEnum.IsNotComing),
            Children.Count(x => x.Status == VacationResponseStatusEnum.PendingAnswer));

        public string ClosedDayText => I18N.Current.Translate("COME_GO_EMPLOYEE_WEEK_OVERVIEW_CLOSED_DAY_TEXT");


        public string ShownDate
        {
            get
            {
                var dateText = DateUtils.GetFullDateIncludingWeekName(Date);
                // Capitalizes only the first character and keeps the rest unchanged; an empty
                // string from DateUtils would throw at dateText[0].
                return char.ToUpper(dateText[0]) + dateText[1..];
            }
        }

        public VacationDayViewModel()
        {

        }

        public VacationDayViewModel(VacationDayDto vacationDayDto, int childrenTotal)
        {
            ChildrenTotal = childrenTotal;

            // childrenTotal is stored even when the DTO is null. In that case Children stays null,
            // so the counting members and CreateTableHandlerViewModel throw. A DTO whose Children
            // is null gets an empty list instead.
            if (vacationDayDto == null) return;
            Date = vacationDayDto.Date;
            Children = vacationDayDto.Children ?? new List<VacationChildrenDto>();
        }

        /// <summary>
        /// Each FindAll builds a new list, so the handler's lists are separate from Children. A
        /// child whose status is not one of the three named values ends up in none of them.
        /// </summary>
        public VacationRegistrationDayChildTableHandlerViewModel CreateTableHandlerViewModel()
        {
            return new VacationRegistrationDayChildTableHandlerViewModel
            {
                PendingChildren = Children.FindAll(x => x.Status == VacationResponseStatusEnum.PendingAnswer),
                AttendingChildren = Children.FindAll(x => x.Status == VacationResponseStatusEnum.IsComing),
                NotAttendingChildren = Children.FindAll(x => x.Status == VacationResponseStatusEnum.IsNotComing),
            };
        }
    }
}
