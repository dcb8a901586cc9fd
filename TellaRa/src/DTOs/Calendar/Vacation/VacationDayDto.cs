/*
 * One calendar date with the per-child vacation entries for it.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationDayDto
    {
        public DateTime Date { get; set; }
        public List<VacationChildrenDto> Children { get; set; }
    }
}
