using System;

namespace TellaRa.DTOs.ComeGo.UpdatePresenceDay
{
    /// <summary>
    /// A spare time activity of a day's presence template, as the server returns it.
    /// </summary>
    public class SpareTimeActivityDTO
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Comment { get; set; }
    }
}
