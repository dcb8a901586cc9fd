/*
 * Carries a group's identifier together with its list of membership records.
 */
using System.Collections.Generic;
using TellaRa.Models.Groups;

namespace TellaRa.DTOs
{
    public class GetGroupMembershipDto
    {
        public long GroupId { get; set; }
        public List<GroupMembership> Memberships { get; set; }
    }
}
