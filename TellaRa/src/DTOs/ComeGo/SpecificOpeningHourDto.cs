/*
 * One dated range of specific opening hours with its own id. The dates are DateTime values, while
 * the times are plain strings.
 */
using System;

namespace TellaRa.DTOs.ComeGo
{
    public class SpecificOpeningHourDto
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string OpenTime { get; set; }
        public string CloseTime { get; set; }
    }
}
