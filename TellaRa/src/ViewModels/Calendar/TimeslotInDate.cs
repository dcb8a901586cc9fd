namespace TellaRa.ViewModels.Calendar;

public class TimeslotInDate(long? id, DateTime startTime, DateTime endTime, bool isFromResourceCalendar = false)
{
    public long? Id { get; set; } = id;

    public DateTime StartTime { get; set; } = startTime;

    public DateTime EndTime { get; set; } = endTime;

    /// <summary>
    /// Slots shorter than 30 minutes are drawn as 30 minutes long, e.g. 10:00 to 10:15 displays
    /// until 10:30; EndTime itself is not changed.
    /// </summary>
    public DateTime DisplayEndTime => 
        (EndTime - StartTime).TotalMinutes < 30 
            ? StartTime.AddMinutes(30) 
            : EndTime;

    /// <summary>
    /// Used if the timeslot is from the resource calendar
    /// and not the original times selected by the user
    /// to display it correctly
    /// </summary>
    public bool IsFromResourceCalendar { get; set; } = isFromResourceCalendar;

    ~TimeslotInDate()
    {
    }
}
