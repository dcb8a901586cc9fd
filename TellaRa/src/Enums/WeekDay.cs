namespace TellaRa.Enums
{
    /// <summary>
    /// Days of the week, Monday first as in Danish calendars.
    /// </summary>
    public enum WeekDay
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
