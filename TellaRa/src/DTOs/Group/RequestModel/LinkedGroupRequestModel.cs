/*
 * Request naming a group and the portal roles linked to it. The roles are set as enums and sent as
 * strings.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using Newtonsoft.Json;

namespace TellaRa.DTOs.Group.RequestModel
{
    public class LinkedGroupRequestModel
    {
        public long GroupId { get; set; }

        public string[] PortalRoles
        {
            get
            {
                // Duplicates are dropped before conversion, so two equal roles yield one string. A
                // null enum list yields null.
                return PortalRolesEnum?.Distinct()
                                       .Select(x => x.ToPortalRoleString())
                                       .ToArray();
            }
        }

        [JsonIgnore]
        public List<PortalRole> PortalRolesEnum { get; set; } = new List<PortalRole>();

    }
}
