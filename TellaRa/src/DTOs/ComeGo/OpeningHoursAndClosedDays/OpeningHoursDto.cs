using System;
using TellaRa.Enums.ComeGo;

namespace TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// Opening hours of one institution on one date: the default hours, specific hours or a closed
    /// day (then Name holds the closed day's name). Times are kept as "HH:mm" strings.
    /// </summary>
    public class OpeningHoursDto
    {
        public DateTime Date { get; set; }
        public string InstitutionCode { get; set; }
        public string OpenTime { get; set; }
        public string CloseTime { get; set; }
        public OpeningHoursType Type { get; set; }
        public string Name { get; set; }
    }
}
