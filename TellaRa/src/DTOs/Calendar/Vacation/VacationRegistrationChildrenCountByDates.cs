/*
 * For one date, how many children are coming out of the total.
 */
using System;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationRegistrationChildrenCountByDates
    {
        public DateTime Date { get; set; }
        public int ChildrenAreComing { get; set; }
        public int Total { get; set; }
    }
}
