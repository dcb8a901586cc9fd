namespace TellaRa.Enums.Calendar
{
    /// <summary>
    /// The kind of row a portrait calendar list shows.
    /// </summary>
    public enum EventPortraitType
    {
        Event,
        AllDay,
        Birthday,
        // The app's names for the same rows.
        EVENT_TIMES = Event,
        ALL_DAY = AllDay,
        BIRTHDAY = Birthday
    }
}
