/*
 * Holds an OTP inbox's id and display name for blocked-communication data.
 */
namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedCommunicationOtpInbox
    {
        public long Id { get; set; }
        public string DisplayName { get; set; }
    }
}
