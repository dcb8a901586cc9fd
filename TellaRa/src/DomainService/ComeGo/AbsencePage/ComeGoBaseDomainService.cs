/*
 * Formats a date range as day-month-year text, collapsing it to a single date when start and end
 * fall on the same calendar day.
 */
using System;

namespace TellaRa.DomainService.ComeGo.AbsencePage
{
    public class ComeGoBaseDomainService
    {
        public string GetPeriodString(DateTime startDate, DateTime endDate)
        {
            if (startDate.Date == endDate.Date)
            {
                return startDate.ToString("dd-MM-yyyy");
            }
            else
            {
                return startDate.ToString("dd-MM-yyyy") + " - " + endDate.ToString("dd-MM-yyyy");
            }
        }
    }
}
