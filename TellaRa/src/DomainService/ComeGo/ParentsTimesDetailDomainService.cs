/*
 * Builds the overlap warning text for a period, formatting the start date and, when present, the
 * end date as a day-month-year range. A null period gives an empty string, and a missing end date
 * selects the open-ended warning text.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo;

namespace TellaRa.DomainService.ComeGo
{
    public class ParentsTimesDetailDomainService
    {
        public static string GetOverlapPeriodWarningText(DateTimePeriodDto dateTimePeriodDto)
        {
            if (dateTimePeriodDto == null)
            {
                return string.Empty;
            }

            if (dateTimePeriodDto.EndDate != null)
            {
                var period = DateUtils.GetShortDateWithDayMonthYear(dateTimePeriodDto.StartDate) + " - " + DateUtils.GetShortDateWithDayMonthYear(dateTimePeriodDto.EndDate);
                return string.Format(ParentsTimeDetailViewModel.OVERLAP_WARNING_TEXT_WITH_END_DATE, period);
            }
            else
            {
                var period = DateUtils.GetShortDateWithDayMonthYear(dateTimePeriodDto.StartDate);
                return string.Format(ParentsTimeDetailViewModel.OVERLAP_WARNING_TEXT_NO_END_DATE, period);
            }
        }
    }
}
