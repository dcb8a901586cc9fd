/*
 * Pairs confirmation-box warning texts with the final institution recipient ids for a meeting.
 */
using TellaRa.Models.Common;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedCommunicationMeetingResult
    {
        public ConfirmBoxTexts WarningTexts { get; set; }
        public long[] FinalInstRecipientIds { get; set; }
    }
}
