/*
 * Supplies date and display rules for an employee week overview of presence. It decides when a
 * cell is grayed out, snaps dates to valid days, builds week labels and arrival/departure text,
 * and checks a vacation-handling permission. On tablet the rules work in whole weeks: a range
 * starts on a Monday and ends on a Friday. Otherwise they step one weekday at a time and skip
 * weekends. The methods keep no shared state and can be called in any order.
 */
using System;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.DomainService.ComeGo.AbsencePage;
using System.Globalization;
using I18NPortable;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.Institutions;
using TellaRa.Utils;
using TellaRa.Models;
using TellaRa.Views;
using Microsoft.Maui.Controls;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;
using TellaRa.ViewModels;
namespace TellaRa.DomainService.ComeGo
{
    public class ComeGoEmployeeDashboardWeekOverviewDomainService : ComeGoBaseDomainService, IComeGoEmployeeDashboardWeekOverviewDomainService
    {
        /// <summary>
        /// A cell is grayed when the presence type is anything other than Present, or when the day
        /// is closed, even if the person is present.
        /// </summary>
        public bool CheckIfCellShouldBeGray(ComeGoEmployeeWeekOverviewPresenceTypeEnum type, bool isClosed)
        {
            return type != ComeGoEmployeeWeekOverviewPresenceTypeEnum.Present || isClosed;
        }

        /// <summary>
        /// On tablet this walks back to the Monday of the same week, so a Wednesday moves back two
        /// days. Otherwise weekdays are returned unchanged, and a weekend maps to the Friday before
        /// it: Saturday moves back one day and Sunday two.
        /// </summary>
        public DateTime GetClosestValidDateFromWantedDate(DateTime wantedDate, bool isTablet)
        {
            if (isTablet)
            {
                while (wantedDate.DayOfWeek != DayOfWeek.Monday)
                {
                    wantedDate = wantedDate.AddDays(-1);
                }
                return wantedDate;
            }
            if (wantedDate.DayOfWeek == DayOfWeek.Sunday)
            {
                return wantedDate.AddDays(-2);
            }
            if (wantedDate.DayOfWeek == DayOfWeek.Saturday)
            {
                return wantedDate.AddDays(-1);
            }
            return wantedDate;
        }

        /// <summary>
        /// On tablet a Monday first steps one day forward, so the loop reaches the next week's
        /// Monday and never returns the same date. Otherwise Friday moves forward three days and
        /// Saturday two, both landing on Monday. Sunday and the other weekdays move forward one
        /// day.
        /// </summary>
        public DateTime GetNextValidDay(DateTime currentDay, bool isTablet)
        {
            if (isTablet)
            {
                if (currentDay.DayOfWeek == DayOfWeek.Monday)
                {
                    currentDay = currentDay.AddDays(1);
                }
                while (currentDay.DayOfWeek != DayOfWeek.Monday)
                {
                    currentDay = currentDay.AddDays(1);
                }
                return currentDay;
            }

            if (currentDay.DayOfWeek == DayOfWeek.Friday)
            {
                return currentDay.AddDays(3);
            }
            if (currentDay.DayOfWeek == DayOfWeek.Saturday)
            {
                return currentDay.AddDays(2);
            }
            return currentDay.AddDays(1);
        }

        public void SetBackgroundShadeOnProfileImage(ImageViewModel imageViewmodel, bool ShouldGray)
        {
            imageViewmodel.BackgroundStyle = ShouldGray ? Views.ImageAbbreviation.BackgroundStyle.Disabled : Views.ImageAbbreviation.BackgroundStyle.Enabled;
            imageViewmodel.InitialColorType = ShouldGray ? ImageViewModel.InitialColorTypeEnum.MediumBaseBackground : ImageViewModel.InitialColorTypeEnum.DarkOnWhite;
        }

        public DateTime GetTabletStartTime(DateTime StartTime)
        {
            DateTime ret = StartTime;
            if (ret.DayOfWeek != DayOfWeek.Monday)
            {
                while (ret.DayOfWeek != DayOfWeek.Monday) ret = ret.AddDays(-1);
            }
            return ret;
        }

        /// <summary>
        /// Rounds forward to the nearest Friday. A Saturday moves forward six days to the next
        /// week's Friday, not back to the Friday before it.
        /// </summary>
        public DateTime GetTabletEndTime(DateTime EndTime)
        {
            DateTime ret = EndTime;
            if (ret.DayOfWeek != DayOfWeek.Friday)
            {
                while (ret.DayOfWeek != DayOfWeek.Friday) ret = ret.AddDays(1);
            }
            return ret;
        }

        /// <summary>
        /// Uses the ISO 8601 week number, where weeks start on Monday. Dates near New Year can
        /// therefore show week 52, 53 or 1 of the neighbouring year.
        /// </summary>
        public string WeekNumberForDisplay(DateTime ShowingDate, DateTime DefaultDate = default)
        {
            return "PRESENCE_WEEK".Translate() + " " + ISOWeek.GetWeekOfYear(ShowingDate);
        }

        public DateTime GetCurrentWeekStartDate()
        {
            // Starts from the current local clock value and walks back to Monday. The time of day
            // is then dropped, so the result is that Monday at midnight.
            DateTime ret = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
            while (ret.DayOfWeek != DayOfWeek.Monday)
            {
                ret = ret.AddDays(-1);
            }
            return ret.Date;
        }

        public bool CanEditDeleteAndCreateVacationRegistration(string institutionCode)
        {
            return PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_VACATION_REQUESTS, institutionCode);
        }

        /// <summary>
        /// Each label is built only when its time object and timestamp exist and its tense is not
        /// notSpecified. The " - " separator is added only when both labels are present, so a
        /// single time yields just that label and neither yields an empty string.
        /// </summary>
        public string GetContentStringWithDefaultTime(ComeGoEmployeeWeekOverviewPresenceDetailsDto presenceDetailsDto)
        {
            var startTimeLabel = presenceDetailsDto?.StartTime != null && presenceDetailsDto?.StartTime.Timestamp != null && presenceDetailsDto?.StartTime?.Tense != ComGoEmployeeWeekOverviewTenseEnum.notSpecified ?
                ComeGoEmployeeWeekChildCellBaseViewModel.ARRIVE_PRESENT_TENSE + " kl. " + presenceDetailsDto?.StartTime?.Timestamp : string.Empty;

            var endTimeLabel = presenceDetailsDto?.EndTime != null && presenceDetailsDto?.EndTime.Timestamp != null && presenceDetailsDto?.EndTime?.Tense != ComGoEmployeeWeekOverviewTenseEnum.notSpecified ?
                ComeGoEmployeeWeekChildCellBaseViewModel.DEPARTURE_PRESENT_TENSE + " kl. " + presenceDetailsDto?.EndTime?.Timestamp : string.Empty;

            return startTimeLabel + (string.IsNullOrEmpty(startTimeLabel) || string.IsNullOrEmpty(endTimeLabel) ? string.Empty : " - ") + endTimeLabel;
        }
    }
}
