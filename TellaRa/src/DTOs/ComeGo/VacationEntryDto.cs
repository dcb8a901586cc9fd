using System.Collections.Generic;
using TellaRa.Models.ComeGo;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// A vacation to register for the given children, in one or more date intervals.
    /// </summary>
    public class VacationEntryDto
    {
        public List<long> ChildIds { get; set; }
        public List<VacationIntervals> Intervals { get; set; }
        public string Comment { get; set; }
    }
}
