/*
 * Groups the timeslots of one occurrence and reports their earliest start and latest end.
 */
namespace TellaRa.ViewModels.Calendar;

public class TimeslotInOccurence(List<TimeslotInDate> timeslots)
{
    public List<TimeslotInDate> Timeslots { get; private set; } = timeslots;

    public DateTime StartTime => Timeslots.Min(x => x.StartTime);

    public DateTime EndTime => Timeslots.Max(x => x.EndTime);
}
