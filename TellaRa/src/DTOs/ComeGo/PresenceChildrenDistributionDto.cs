using System.Collections.Generic;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// How the children of a department are spread over a day: how many are present, on vacation
    /// or sick, and how many are expected in each time interval.
    /// </summary>
    public class PresenceChildrenDistributionDto
    {
        public int NumberPresent { get; set; }
        public int NumberOnVacation { get; set; }
        public int NumberSick { get; set; }
        public bool IsDistributionEnabled { get; set; }
        public List<PresenceIntervalModel> Intervals { get; set; } = new List<PresenceIntervalModel>();
    }
}
