using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// Asks for one page of the vacation registrations of a department, optionally narrowed to
    /// groups.
    /// </summary>
    public class ComeGoGetVacationRegistrationOverviewRequestDto
    {
        public int Limit { get; set; }
        public int Offset { get; set; }
        public long DepartmentId { get; set; }
        public List<long> FilterGroups { get; set; }
    }
}
