/*
 * One week of vacation data: its date range, week number and the day entries within it.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationWeekResultDto
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int WeekNumber { get; set; }
        public List<VacationDayDto> VacationDays { get; set; }
    }
}
