/*
 * Turns an opening time and a closing time into display text for opening hours. It keeps no state.
 */
using TellaRa.DomainService.ComeGo.AbsencePage;
using TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;
using I18NPortable;

namespace TellaRa.DomainService.ComeGo
{
    public class OpeningHoursAndClosedDaysDomainService : ComeGoBaseDomainService
    {
        public OpeningHoursAndClosedDaysDomainService()
        {
        }

        public string GetTimePeriodString(string openTime , string closeTime)
        {
            // If both times are empty, the page's not-filled-out text is used. If only one is
            // empty, the result keeps the separator, for example "08:00 - ".
            if (string.IsNullOrEmpty(openTime) && string.IsNullOrEmpty(closeTime)) return OpeningHoursAndClosedDaysOverviewPageViewModel.COME_GO_NOT_FILLED_OUT_TEXT;

            return openTime + " - " + closeTime;
        }
    }
}
