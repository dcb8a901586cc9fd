namespace TellaRa.DTOs.Calendar
{
    /// <summary>
    /// The delegated calendar context the server holds for the session; null when none is set.
    /// </summary>
    public class DelegatedContextResultModel
    {
        public long? DelegatedInstProfileId { get; set; }
    }
}
