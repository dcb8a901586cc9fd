/*
 * Converts between recipient-picker entries and group-sharing models. Picked whole-group and
 * per-role entries are merged into one request per group id. Received shared groups are turned
 * back into picker entries, and a display name with role labels is built. The same three roles
 * link both conversions: a whole-group pick expands to them, and a received group holding all of
 * them shows as one whole-group entry.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.DTOs.Group.RequestModel;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.ViewModels;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

public static class ISearchRecipientCellDataHelper
{
    public static readonly List<PortalRole> expectedPortalrolesInAGroupRecipient = new List<PortalRole>()
    {
        PortalRole.Employee,
        PortalRole.Child,
        PortalRole.Guardian
    };

    public static List<LinkedGroupRequestModel> ConvertIntoLinkedGroupRequestModel(IEnumerable<ISearchRecipientCellData> data)
    {
        var linkedGroups = new List<LinkedGroupRequestModel>();
        // Entries that are neither a group nor a role grouping are skipped.
        foreach (var item in data)
        {
            if (item is GroupRecipientViewModel group)
            {
                // Looking up by GroupId merges a whole group and its role picks into one request
                // instead of sending several for the same group.
                var linkedGroup = linkedGroups.FirstOrDefault(x => x.GroupId == group.GroupId);
                if(linkedGroup == null)
                {
                    linkedGroup = new LinkedGroupRequestModel() { GroupId = group.GroupId };
                    linkedGroups.Add(linkedGroup);
                }
                // Roles are appended without removing repeats, so picking a group and also one of
                // its roles lists that role twice.
                linkedGroup.PortalRolesEnum.AddRange(new[] { PortalRole.Child, PortalRole.Employee, PortalRole.Guardian });
            }

            if (item is RecipientRoleGroupingViewModel roleGroup)
            {
                var linkedGroup = linkedGroups.FirstOrDefault(x => x.GroupId == roleGroup.GroupId);
                if (linkedGroup == null)
                {
                    linkedGroup = new LinkedGroupRequestModel() { GroupId = roleGroup.GroupId };
                    linkedGroups.Add(linkedGroup);
                }
                linkedGroup.PortalRolesEnum.Add(roleGroup.PortalRole);
            }
        }
        return linkedGroups;
    }

    /// <summary>
    /// The reverse of ConvertIntoLinkedGroupRequestModel: a group linked for all three roles (or
    /// with no roles named) becomes the whole group, any other one a role entry per role.
    /// </summary>
    public static List<ISearchRecipientCellData> ConvertLinkedGroupIntoViewModel(IEnumerable<ShareWithGroupDto> linkedGroups)
    {
        var recipients = new List<ISearchRecipientCellData>();
        foreach (var linkedGroup in linkedGroups ?? Enumerable.Empty<ShareWithGroupDto>())
        {
            var group = new GroupRecipientViewModel(linkedGroup.Id, linkedGroup.Name, linkedGroup.InstitutionCode,
                linkedGroup.InstitutionName, linkedGroup.MembershipCount, linkedGroup.ShortName, linkedGroup.AllowMembersToBeShown);
            // Extra roles beyond the three still count as the whole group.
            if (linkedGroup.PortalRoles is null || expectedPortalrolesInAGroupRecipient.All(linkedGroup.PortalRoles.Contains))
            {
                recipients.Add(group);
                continue;
            }
            // For example, roles Employee and Child give two role entries that share one group
            // view model. An empty role list gives no entry at all.
            recipients.AddRange(linkedGroup.PortalRoles.Select(role =>
                new RecipientRoleGroupingViewModel(group, role, SearchRecipientTypeEnum.SubGroup, linkedGroup.InstitutionCode)));
        }
        return recipients;
    }

    public static string GetGroupNames(this ILinkedGroupResultModel dto)
    {
        string result = dto.Name;

        // Null or empty roles leave just the name. Otherwise two roles give "Name (A - B)", using
        // each role's friendly string.
        if (dto.PortalRoles is not null && dto.PortalRoles.Any())
        {
            result += " (";
            result += string.Join(" - ", dto.PortalRoles.Select(x => x.ToFriendlyString()));
            result += ")";
        }

        return result;
    }
}
