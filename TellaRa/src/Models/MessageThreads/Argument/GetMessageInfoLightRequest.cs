/*
 * Points at one message within a thread, with optional CommonInboxId and OtpInboxId sent alongside
 * it.
 */
using TellaRa.Models.MessageThreads;

namespace TellaRa.Models.MessageThreads.Argument
{

    public class GetMessageInfoLightRequest
    {
        public long ThreadId { get; set; }

        public string MessageId { get; set; }

        public long? CommonInboxId { get; set; }

        public long? OtpInboxId { get; set; }
    }
}
