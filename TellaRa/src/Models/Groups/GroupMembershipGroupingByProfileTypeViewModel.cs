/*
 * Groups a list of profile items under one portal role. The constructor sets both values and keeps
 * the caller's list rather than a copy.
 */
using TellaRa.Enums;
using TellaRa.ViewModels.common;
using System.Collections.Generic;

namespace TellaRa.Models.Groups
{
    public class GroupMembershipGroupingByProfileTypeViewModel
    {
        public GroupMembershipGroupingByProfileTypeViewModel(PortalRole role, List<GenericProfileItem> members)
        {
            Role = role;
            Members = members;
        }

        public PortalRole Role { get; set; }

        public List<GenericProfileItem> Members { get; set; }
    }
}
