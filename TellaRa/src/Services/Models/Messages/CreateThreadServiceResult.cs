namespace TellaRa.Services.Models.Messages
{
    /// <summary>
    /// Outcome of starting, forwarding or replying in a new thread: whether the call succeeded and
    /// the id of the new thread, if any.
    /// </summary>
    public class CreateThreadServiceResult
    {
        public bool Success { get; set; }
        public long? ThreadId { get; set; }
    }
}
