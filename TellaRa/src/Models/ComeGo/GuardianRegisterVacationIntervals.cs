/*
 * Vacation interval sent by a guardian, built from a received DTO or set directly, which
 * serializes its date and times through DateUtils.
 */
using System;
using Newtonsoft.Json;
using TellaRa.Utils;

namespace TellaRa.Models.ComeGo;

public class GuardianRegisterVacationIntervals
{
    public GuardianRegisterVacationIntervals()
    {
    }

    public GuardianRegisterVacationIntervals(GuardianRegisterVacationIntervalsReceiveDto receiveDto)
    {
        Date = receiveDto.Date;
        EntryTime = receiveDto.EntryTime;
        ExitTime = receiveDto.ExitTime;
        IsComing = receiveDto.IsComing;
    }

    [JsonIgnore]
    public DateTime Date { get; set; }

    /// <summary>
    /// Only the string forms reach JSON, under the plain names Date, EntryTime and ExitTime; the
    /// DateTime properties are ignored.
    /// </summary>
    [JsonProperty("Date")]
    public string DateString => DateUtils.GetDateStringFormatForRequestApi(Date);

    [JsonIgnore]
    public DateTime? EntryTime { get; set; }

    /// <summary>
    /// A missing entry or exit time serializes as null instead of being formatted.
    /// </summary>
    [JsonProperty("EntryTime")]
    public string EntryTimeString => EntryTime.HasValue ? DateUtils.GetApiTimeFormat(EntryTime) : null;

    [JsonIgnore]
    public DateTime? ExitTime { get; set; }

    [JsonProperty("ExitTime")]
    public string ExitTimeString => ExitTime.HasValue ? DateUtils.GetApiTimeFormat(ExitTime) : null;

    public bool IsComing { get; set; }
}
