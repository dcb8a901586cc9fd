/*
 * Request body pairing a group id with a list of portal roles.
 */
using TellaRa.Enums;
using System.Collections.Generic;

namespace TellaRa.DTOs.BlockedCommunication
{
    public class SharedWithGroupRequest
    {
        public List<PortalRole> PortalRoles { get; set; }
        public long GroupId { get; set; }
    }
}
