/*
 * Request body that gives one presence status to many presence registrations at once. The
 * constructor always fills the nullable Status with a value.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.DTOs.ComeGo
{
    public class BulkUpdatePresenceStatusRequestDto
    {
        public BulkUpdatePresenceStatusRequestDto(long[] presenceRegistrationIds, PresenceStatusEnum status)
        {
            PresenceRegistrationIds = presenceRegistrationIds;
            Status = status;
        }

        public long[] PresenceRegistrationIds { get; set; }
        public PresenceStatusEnum? Status { get; set; }
    }
}
