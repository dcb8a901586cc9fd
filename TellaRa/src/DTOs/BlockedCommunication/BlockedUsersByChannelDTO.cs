/*
 * Describes one blocked-communication entry: a portal role and blocking level plus an institution
 * profile, an OtpInbox and a group. Nothing here enforces which of those three is filled.
 */
using TellaRa.Enums;
using TellaRa.Enums.BlockedCommunication;
using TellaRa.Interfaces.Profile;
using TellaRa.Models.BlockedCommunication;

namespace TellaRa.DTOs.BlockedCommunication
{
    public class BlockedUsersByChannelDTO
    {
        public PortalRole PortalRole { get; set; }
        public BlockedLevel BlockingLevel { get; set; }
        public BlockedCommunicationInstitutionProfile InstitutionProfile { get; set; }
        public BlockedCommunicationOtpInbox OtpInbox { get; set; }
        public BlockedCommunicationGroup BlockedGroup { get; set; }
    }
}
