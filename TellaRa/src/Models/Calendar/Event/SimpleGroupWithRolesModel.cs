/*
 * Group id and name with a set of portal roles, where duplicates collapse.
 */
using System.Collections.Generic;
using TellaRa.Enums;

namespace TellaRa.Models.Calendar.Event
{
    public class SimpleGroupWithRolesModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public HashSet<PortalRole> PortalRoles { get; set; }
    }
}
