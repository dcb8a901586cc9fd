namespace TellaRa.Enums.Calendar
{
    /// <summary>
    /// The state of a lesson. StatusNotFound stands for a status the server did not name.
    /// </summary>
    public enum LessonStatus
    {
        StatusNotFound,
        Normal,
        Absent,
        Cancelled,
        Substitute,
        ToBeDeleted,
        WillBeUpdated
    }
}
