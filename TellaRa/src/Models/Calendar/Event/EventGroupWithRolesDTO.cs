/*
 * Pairs an invited group with the portal role names invited from it.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.Event
{
    public class EventGroupWithRolesDTO
    {
        public EventGroup Group { get; set; }
        public List<string> InvitedPortalRoles { get; set; }
    }
}
