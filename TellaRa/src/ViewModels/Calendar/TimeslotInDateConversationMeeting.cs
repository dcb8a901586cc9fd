namespace TellaRa.ViewModels.Calendar;

/// <summary>
/// A conversation meeting's booked slot on a date, tied to the institution profile (the child or
/// the guardian) that the meeting is about.
/// </summary>
public class TimeslotInDateConversationMeeting(long? id, long? regardingInstProfileId, DateTime startTime, DateTime endTime)
    : TimeslotInDate(id, startTime, endTime)
{
    public long? RegardingInstProfileId { get; set; } = regardingInstProfileId;
}
