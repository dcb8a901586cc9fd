using System.Collections.Generic;
using System.Linq;
using TellaRa.ViewModels.common;

namespace TellaRa.ViewModels.Groups
{
    public static class GroupMembershipExtensions
    {
        /// <summary>
        /// One display row per member: the member's picture, name and metadata (such as a child's
        /// main group), keeping the member itself for navigation.
        /// </summary>
        public static List<GenericProfileItem> CalculateProfileItemsFromGroupMemberShips(this List<ProfileRecipientViewModel> members) =>
            members.Select(member => new GenericProfileItem
            {
                ImageViewModel = member.GetProfileImageViewModel(),
                RegularText = member.DisplayName,
                BoldText = member.Metadata,
                RecipientViewModel = member
            }).ToList();
    }
}
