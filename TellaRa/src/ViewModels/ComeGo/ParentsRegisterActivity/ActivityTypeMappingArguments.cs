/*
 * Collects a day's entry time, exit time, self-decider start and end times, exit-with text and
 * activity type into one argument object. It can be built from a day-schedule view model, whose
 * times are already DateTime values, or from a registration result, whose times arrive as strings.
 * String times go through ParseStringToDateTime, so null or empty text becomes a null time. The
 * default-time flags are copied only from the registration result; the schedule constructor leaves
 * them false.
 */
using TellaRa.DTOs.ComeGo;
using System;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public class ActivityTypeMappingArguments
{
    public ActivityTypeMappingArguments(PresenceDayScheduleViewModel daySchedule)
    {
        EntryTime = daySchedule.EntryTime;
        ExitTime = daySchedule.ExitTime;
        ExitWith = daySchedule.ExitWith;
        ActivityType = daySchedule.ActivityType;
        SelfDeciderStartTime = daySchedule.SelfDeciderStartTime;
        SelfDeciderEndTime = daySchedule.SelfDeciderEndTime;
    }

    public ActivityTypeMappingArguments(PresenceRegistrationResultModel presenceDetailsData)
    {
        EntryTime = ParseStringToDateTime(presenceDetailsData.EntryTime);
        ExitTime = ParseStringToDateTime(presenceDetailsData.ExitTime);
        ExitWith = presenceDetailsData.ExitWith;
        ActivityType = presenceDetailsData.ActivityType;
        SelfDeciderStartTime = ParseStringToDateTime(presenceDetailsData.SelfDeciderStartTime);
        SelfDeciderEndTime = ParseStringToDateTime(presenceDetailsData.SelfDeciderEndTime);
        IsDefaultEntryTime = presenceDetailsData.IsDefaultEntryTime;
        IsDefaultExitTime = presenceDetailsData.IsDefaultExitTime;
    }

    /// <summary>
    /// Null or empty input gives null. Any other text goes to DateTime.Parse, which uses the
    /// current culture and throws on text it cannot read; a time-only string such as "08:30" parses
    /// to today's date at 8:30.
    /// </summary>
    private DateTime? ParseStringToDateTime(string time)
    {
        if(string.IsNullOrEmpty(time)) return null;
        return DateTime.Parse(time);
    }

    public DateTime? EntryTime { get; set; }
    public DateTime? ExitTime { get; set; }
    public DateTime? SelfDeciderStartTime { get; set; }
    public DateTime? SelfDeciderEndTime { get; set; }
    public string ExitWith { get; set; }
    public ActivityTypeEnum? ActivityType { get; set; }

    public bool IsDefaultEntryTime { get; set; }

    public bool IsDefaultExitTime { get; set; }
}
