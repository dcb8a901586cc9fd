namespace TellaRa.Services.Web
{
    /// <summary>
    /// Locks or unlocks one secure document.
    /// </summary>
    public class UpdateDocumentStatusRequestModel
    {
        public long DocumentId { get; set; }

        public bool IsLocked { get; set; }
    }
}
