/*
 * Vacation period whose start and end serialize as yyyy-MM-dd strings, dropping the time of day;
 * the DateTime values themselves are not serialized.
 */
using System;
using Newtonsoft.Json;

namespace TellaRa.Models.ComeGo;

public class VacationIntervals
{
    [JsonIgnore]
    public DateTime StartDate { get; set; }

    [JsonProperty("StartDate")]
    public string StartDateString => StartDate.ToString("yyyy-MM-dd");

    [JsonIgnore]
    public DateTime EndDate { get; set; }

    [JsonProperty("EndDate")]
    public string EndDateString => EndDate.ToString("yyyy-MM-dd");
}
