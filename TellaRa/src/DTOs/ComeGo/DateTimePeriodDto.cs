/*
 * A time span with a required start and an optional end.
 */
using System;
namespace TellaRa.DTOs.ComeGo
{
    public class DateTimePeriodDto
    {
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
