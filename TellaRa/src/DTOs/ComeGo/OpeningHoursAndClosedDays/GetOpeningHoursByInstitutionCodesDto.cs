using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// Result of the opening hours request: one overview per requested institution.
    /// </summary>
    public class GetOpeningHoursByInstitutionCodesDto
    {
        public List<OpeningHoursOverviewDto> OpeningHoursOverviewDto { get; set; } = new List<OpeningHoursOverviewDto>();
    }
}
