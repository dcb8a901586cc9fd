using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// Closed days, grouped per institution.
    /// </summary>
    public class GetClosedDaysDTO
    {
        public List<InstitutionClosedDaysDTO> InstitutionClosedDays { get; set; } = new List<InstitutionClosedDaysDTO>();
    }

    public class InstitutionClosedDaysDTO
    {
        public string InstitutionCode { get; set; }
        public ClosedDaysOverviewDTO ClosedDaysOverview { get; set; } = new ClosedDaysOverviewDTO();
    }

    public class ClosedDaysOverviewDTO
    {
        public List<ClosedDaysDTO> ClosedDays { get; set; } = new List<ClosedDaysDTO>();
    }

    /// <summary>
    /// A named period, from StartDate to EndDate, in which the institution is closed.
    /// </summary>
    public class ClosedDaysDTO
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Name { get; set; }
    }
}
