/*
 * Opening and closing time for one weekday at an institution. The times are kept as strings and
 * are not parsed here.
 */
using TellaRa.Enums.ComeGo;
using System;

namespace TellaRa.DTOs.ComeGo
{
    public class OpeningHours
    {
        public string InstitutionCode { get; set; }
        public PresenceDayOfWeek DayOfWeek { get; set; }
        public string OpenTime { get; set; }
        public string CloseTime { get; set; }
    }
}
