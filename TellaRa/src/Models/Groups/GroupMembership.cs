/*
 * Links a group to one member: membership id, group role, optional inactive date, the member's
 * institution profile or member group, and institution role.
 */
using System;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Models.Institutions;
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.Models.Groups
{
    public class GroupMembership
    {
        public long Id { get; set; }

        public GroupRole GroupRole { get; set; }

        public DateTime? InactiveDate { get; set; }

        public GroupMembershipInstitutionProfile InstitutionProfile { get; set; }

        public long GroupId { get; set; }

        public GroupMemberGroup MemberGroup { get; set; }

        public InstitutionRole InstitutionRole { get; set; }
    }
}
