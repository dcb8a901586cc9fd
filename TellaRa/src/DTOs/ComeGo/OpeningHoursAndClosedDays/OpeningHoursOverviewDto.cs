using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// The opening hours of one institution for each date of the requested period.
    /// </summary>
    public class OpeningHoursOverviewDto
    {
        public string InstitutionCode { get; set; }
        public List<OpeningHoursDto> OpeningHoursDto { get; set; } = new List<OpeningHoursDto>();
    }
}
