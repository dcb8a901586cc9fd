/*
 * Extends a group search result with the logic behind its join or leave button. The raw
 * MembershipRole and Access strings are mapped to enums, and the button's visibility, text,
 * description and action are derived from those enums, plus IsAdmin for visibility.
 * ChangeUserStatusBasedOnGroupAction rewrites MembershipRole after an action, so the derived
 * values follow on the next read. IsAdmin compares the group's admins with the current profile's
 * institution profiles.
 */
using TellaRa.Enums.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultGroupViewModel
    : SearchResultGroupItem
{
    public bool StatusIsActive => Status == "active";

    /// <summary>
    /// Exact, case-sensitive match on the raw role; null, as written on leave, or any unlisted
    /// value maps to Other.
    /// </summary>
    public GroupMembershipRole GroupMembershipRole
    {
        get
        {
            switch (MembershipRole)
            {
                case "member":
                    return GroupMembershipRole.Member;
                case "applied":
                    return GroupMembershipRole.Applied;
                case "removed":
                    return GroupMembershipRole.Removed;
                case "indirect":
                    return GroupMembershipRole.Indirect;
                default:
                    return GroupMembershipRole.Other;
            }
        }
    }


    /// <summary>
    /// Null or unknown access gives Other, which keeps the button visible and labels it as join,
    /// not apply.
    /// </summary>
    public GroupsAccesType GroupAccessType
    {
        get
        {
            switch (Access)
            {
                case "closed":
                    return GroupsAccesType.Closed;
                case "application":
                    return GroupsAccesType.Application;
                case "open":
                    return GroupsAccesType.Open;
                default:
                    return GroupsAccesType.Other;
            }
        }
    }

    /// <summary>
    /// Leave clears the role, so it then maps to Other; Join sets applied for closed or application
    /// groups and member otherwise, e.g. joining an open group yields Member.
    /// </summary>
    public void ChangeUserStatusBasedOnGroupAction(GroupActionType group)
    {
        switch (group)
        {
            case GroupActionType.Leave:
                MembershipRole = null;
                break;

            case GroupActionType.Join:
                if (GroupAccessType == GroupsAccesType.Closed || GroupAccessType == GroupsAccesType.Application)
                {
                    MembershipRole = "applied";
                }
                else
                {
                    MembershipRole = "member";
                }

                break;

            default:
                break;
        }
    }

    public bool IsAdmin
    {
        get
        {
            // Materialized once, so each institution check reads the array; true when any
            // institution profile id of the current profile belongs to an admin.
            var adminInstitutionProfileIds = Admins.Select(ad => ad.InstitutionProfileId).ToArray();

            return ProfileManager.Instance.Profile.Institutions
                .Any(ins => adminInstitutionProfileIds.Contains(ins.InstitutionProfileId!));
        }
    }

    /// <summary>
    /// Hidden for open groups, admins, members of closed groups and indirect members; e.g. a member
    /// of an application group still sees it, labelled as leave.
    /// </summary>
    public bool ShouldHideGroupBtn =>
        (GroupAccessType == GroupsAccesType.Open
         || IsAdmin)
        || ((GroupMembershipRole == GroupMembershipRole.Member && GroupAccessType == GroupsAccesType.Closed)
        || GroupMembershipRole == GroupMembershipRole.Indirect);

    public string GroupsBtnText =>
        GroupMembershipRole switch
        {
            GroupMembershipRole.Applied => "SEARCH_RESULT_CANCEL_GROUP_APPLICATION".Translate(),                                      // User can cancel applications to groups they applied to.
            GroupMembershipRole.Member => "SEARCH_RESULT_LEAVE_GROUP".Translate(),                                                    // User can leave groups they are a member of.
            _ => GroupAccessType == GroupsAccesType.Application ?
                "SEARCH_RESULT_APPLY_GROUP".Translate()
                : "SEARCH_RESULT_JOIN_GROUP".Translate(),                                                                              // User can apply to or join groups they are not a member of.
        };

    public string GroupsContentDescriptionText => GroupAccessType == GroupsAccesType.Application
        ? "SEARCH_RESULT_APPLY_GROUP_DESCRIPTION".Translate()
        : "SEARCH_RESULT_JOIN_GROUP_DESCRIPTION".Translate();

    /// <summary>
    /// Member and Applied both give Leave, so cancelling an application uses the leave action;
    /// every other role gets Join whatever the access type.
    /// </summary>
    public GroupActionType GetGroupBtnActionType
    {
        get
        {
            if (GroupMembershipRole == GroupMembershipRole.Member || GroupMembershipRole == GroupMembershipRole.Applied)
            {
                return GroupActionType.Leave;
            }
            else
            {
                switch (GroupAccessType)
                {
                    case GroupsAccesType.Application:
                        return GroupActionType.Join;
                    default:
                        return GroupActionType.Join;
                }
            }
        }
    }
}
