/*
 * Request body for birthday events in a date range, optionally filtered by group and institution
 * codes.
 */
using System;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.Calendar.Birthday
{
    public class GetBirthdayEvents
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? GroupId
        {
            // Read from GroupManager on each access; it is null when no group is chosen, and is
            // then left out of the JSON.
            get => GroupManager.Instance.ChoosingGroup?.Id;
        }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string[] InstCodes { get; set; } = new string[0];
    }
}
