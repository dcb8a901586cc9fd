/*
 * Bundles a calendar resource query with its institution, an optional event, an optional time
 * window and optional repeat settings for serialization with Newtonsoft. Each optional setting
 * marked to ignore nulls is left out of the JSON while it is null. Start and End carry no such
 * marking and are always written.
 */
using System;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar;
using Newtonsoft.Json;

namespace TellaRa.Models.Resources.RequestModels
{
    public class GetCalendarResourcesParameters
    {
        /// <summary>
        /// Defaults span the whole DateTime range. Because these are not marked to ignore nulls,
        /// setting either one to null writes an explicit null.
        /// </summary>
        public DateTime? Start { get; set; } = DateTime.MinValue;
        public DateTime? End { get; set; } = DateTime.MaxValue;

        public long? EventId { get; set; }

        /// <summary>
        /// Sets only the query, institution and optional event. The type lists, repeat fields,
        /// Interval and MaxDate stay null, and so stay out of the JSON, until a caller assigns
        /// them.
        /// </summary>
        public GetCalendarResourcesParameters(string text, long institutionProfileId, string institutionCode, long? eventId = null)
        {
            Query = text;
            InstitutionCode = institutionCode;
            InstitutionProfileId = institutionProfileId;
            EventId = eventId;
        }

        public string Query { get; set; }

        public long InstitutionProfileId { get; set; }

        public string InstitutionCode { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] ResourceTypes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] ExcludeResourceTypes { get; set; }

        public bool AllDay { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? OccurenceLimit { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool[] WeekdayMask { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? DayInMonth { get; set; }

        /// <summary>
        /// Kept out of the JSON. Its value reaches the payload only through Pattern.
        /// </summary>
        [JsonIgnore]
        public RepeatType? RepeatTypeEnum { get; set; }

        /// <summary>
        /// Computed from RepeatTypeEnum with ToRepeatTypeString. A null RepeatTypeEnum gives null
        /// here, so no pattern key is written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Pattern => RepeatTypeEnum?.ToRepeatTypeString();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Interval { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? MaxDate { get; set; }
    }
}
