
/*
 * Holds a thread id plus two optional inbox ids, either of which may be null.
 */
namespace TellaRa.Models.MessageThreads.Argument;

public class GetThreadInfoLightRequest
{
    public long ThreadId { get; set; }
    public long? CommonInboxId { get; set; }
    public long? OtpInboxId { get; set; }
}
