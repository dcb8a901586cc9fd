namespace TellaRa.Models.Calendar.Event
{
    /// <summary>
    /// Minimal dto for stub ProfileDetail.
    /// </summary>
    public class ConflictEventItem
    {
        public long ProfileId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
