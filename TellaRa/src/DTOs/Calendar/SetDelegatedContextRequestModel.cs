namespace TellaRa.DTOs.Calendar
{
    /// <summary>
    /// Chooses whose calendar the signed-in profile acts on; null goes back to the own calendar.
    /// </summary>
    public class SetDelegatedContextRequestModel
    {
        public long? DelegatedInstProfileId { get; set; }
    }
}
