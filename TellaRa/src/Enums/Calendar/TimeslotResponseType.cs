namespace TellaRa.Enums.Calendar
{
    /// <summary>
    /// How a profile stands towards the timeslots of a conversation meeting.
    /// </summary>
    public enum TimeslotResponseType
    {
        NotBooked,
        AlreadyBooked,
        Blocked
    }
}
