using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// Asks for one page of the week overview of a department, optionally narrowed to groups and
    /// presence statuses. Dates are in the API's date format.
    /// </summary>
    public class ComeGoGetWeekOverviewRequestDto
    {
        public int Limit { get; set; }
        public int Offset { get; set; }
        public long DepartmentId { get; set; }
        public List<long> GroupIds { get; set; }
        public string[] StatusFilters { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
