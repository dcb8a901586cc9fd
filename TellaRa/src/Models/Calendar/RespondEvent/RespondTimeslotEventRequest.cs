/*
 * Request to answer one slot index of a time-slot event, with a concerning profile and an
 * on-behalf flag.
 */
using TellaRa.Enums.Calendar;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.RespondEvent
{
    public class RespondTimeslotEventRequest
    {
        public long EventId { get; set; }

        /// <summary>
        /// Only this string form reaches the JSON. It is computed from ResponseTypeEnum, which is
        /// excluded from serialization and defaults to Accepted.
        /// </summary>
        public string ResponseType => ResponseTypeEnum.ToResponseTypeString();

        [JsonIgnore]
        public ResponseType ResponseTypeEnum { get; set; } = Enums.Calendar.ResponseType.Accepted;

        public long TimeSlotId { get; set; }

        public int TimeSlotIndex { get; set; }

        public long InstitutionProfileId { get; set; }

        public long ConcerningInstProfileId { get; set; }

        public bool OnBehalfOf { get; set; }
    }
}
