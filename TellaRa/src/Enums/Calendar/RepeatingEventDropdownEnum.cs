namespace TellaRa.Enums.Calendar
{
    /// <summary>
    /// Whether a change to a repeating event applies to the one occurrence or to the whole series.
    /// </summary>
    public enum RepeatingEventDropdownEnum
    {
        ForSingleOccurrence,
        ForSeries,
        // The app's name for ForSingleOccurrence.
        OccurrenceOnly = ForSingleOccurrence
    }
}
