/*
 * Turns search results, saved drafts, event invitees and message-thread participants into one
 * abstract recipient type, so that pickers and search lists can show, select, compare and store
 * profiles, groups, group homes and common inboxes the same way. The static CreateFrom overloads
 * choose and fill the concrete subclass. GetAutoCompleteGroupDatas runs a recipient search through
 * SearchServiceManager and hands the response to GroupDataFromResult, which builds titled sections
 * from it. Equality is routed through the abstract CompareTo, and RecipientViewModelComparer adds
 * a hash built from each subclass's identifier. Display text flows from DisplayNameHolder through
 * DisplayName into ToString, Text and ResultText.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoComplete.Interfaces;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Models.SearchRecipients;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.ViewModels.MessageThreads;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.CustomViews.AutoComplete.Models;
using System;
using TellaRa.Models.Groups;
using TellaRa.Models.Search;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.ProfileModels;
using TellaRa.ServiceManagers;
using TellaRa.Models.Calendar.Event;
using TellaRa.DTOs.AddRecipientToThreadDTOs;
using TellaRa.Mapper;
using TellaRa.Models.Search.RequestModels;
using static TellaRa.Models.Calendar.Event.EventProfile;
using TellaRa.DTOs.Group.ResultModel;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.ViewModels;

public abstract class RecipientViewModel : IComparable<RecipientViewModel>, IAutoCompleteRemovable, ISearchRecipientCellData, IControlWithText
{
    public string InstitutionCode { get; set; }
    public int? NumberOfAdultParticipants { get; set; }
    public int? NumberOfChildParticipants { get; set; }

    protected RecipientViewModel() { }

    /// <summary>
    /// Restores a recipient from a stored draft row. Only the institution code, display text, type,
    /// communication block and removable flag come back; ShortName and the participant counts keep
    /// their defaults.
    /// </summary>
    protected RecipientViewModel(DraftRecipient sqLiteDraftData)
    {
        InstitutionCode = sqLiteDraftData.InstitutionCode;
        DisplayNameHolder = sqLiteDraftData.DisplayNameHolder;
        Type = sqLiteDraftData.Type;
        CommunicationBlock = sqLiteDraftData.CommunicationBlock;
        Removable = sqLiteDraftData.Removable;
    }

    /// <summary>
    /// Holds the already combined name and metadata text. InitCommon fills it through
    /// BuildNameAndMetadataString, and the draft constructor copies it back as it was stored.
    /// </summary>
    public string DisplayNameHolder;
    /// <summary>
    /// This is the single source of display text: ToString, Text and ResultText all read it, so an
    /// override here changes what every autocomplete and search cell shows.
    /// </summary>
    public virtual string DisplayName
    {
        get
        {
            return DisplayNameHolder;
        }
    }
    public string ShortName { get; set; }
    public RecipientType Type { get; set; }
    public bool Removable { get; set; } = true;
    public static GroupRecipientViewModel CreateFrom(SearchResultGroupItem item)
    {
        return new GroupRecipientViewModel
            (item.Id,
            item.Name,
            item.InstitutionCode,
            item.InstitutionName,
            item.MembershipCount,
            item.ShortName,
            item.AllowMembersToBeShown);
    }

    public static ProfileRecipientViewModel CreateFrom(SearchResultProfileItemFindRecipients item)
    {
        return new ProfileRecipientViewModel(item);
    }
    /// <summary>
    /// Builds a profile entry from a related profile found under a search hit. Name, email, ids,
    /// main group and metadata come from the relation, while the institution code and name come
    /// from the parent hit. The role is fixed to Employee, and the relation type is converted with
    /// the AutoMapper configuration.
    /// </summary>
    protected static ProfileRecipientViewModel CreateFrom(RelatedProfile userRelation, SearchResultProfileItemFindRecipients fromItem)
    {
        var email = userRelation.AulaEmail;
        var displayName = $"{userRelation.FirstName} {userRelation.LastName}";
        var institutionCode = fromItem.InstitutionCode;
        var institutionName = fromItem.InstitutionName;
        var role = PortalRole.Employee;
        var instPid = userRelation.InstitutionProfileId;
        var relationType = AutoMapperConfig.AulaMapper.Map<UserRelationType>(userRelation.RelationType);
        var profileMaingroup = userRelation.MainGroup;
        var metadata = userRelation.Metadata;

        return new ProfileRecipientViewModel(email, displayName, institutionCode, institutionName, role: role, institutionProfileId: instPid, relationType: relationType, mainGroup: profileMaingroup, metadata: metadata);
    }

    /// <summary>
    /// Builds a group-home entry from a group home attached to a profile search hit. The name and
    /// ids come from the group home, and the institution data and profile id come from the parent
    /// hit.
    /// </summary>
    protected static GroupHomeRecipientViewModel CreateFrom(SearchGroupHome userRelation, SearchResultProfileItemFindRecipients fromItem)
    {
        var displayNameMain = userRelation.Name;
        var grpHomeId = userRelation.Id;
        var otpInId = userRelation.OtpInboxId;
        var instPId = fromItem.InstitutionProfileId;
        var instCode = fromItem.InstitutionCode;
        var instName = fromItem.InstitutionName;
        var role = PortalRole.Employee;
        var profileId = fromItem.ProfileId;
        var relType = UserRelationType.Otp;
        // When the hit has a name and at least one group home, only the first word of the name is
        // kept before the metadata. For example, Name "A B" with Metadata "3C" gives "A 3C".
        // Otherwise the whole name is used, and a null name gives " 3C".
        var displayNameMetadata = !string.IsNullOrEmpty(fromItem.Name) && fromItem.GroupHomes.Any()
            ? fromItem.Name.Split(' ')[0] + " " + fromItem.Metadata
            : fromItem.Name + " " + fromItem.Metadata;

        return new GroupHomeRecipientViewModel(null, displayNameMain, instCode, instName, null,
        role, profileId, null, null, relType, null, false, null, null, displayNameMetadata, grpHomeId,
        otpInId, instPId);
    }

    /// <summary>
    /// Groups built from a plain Group model get an empty institution name, because that model does
    /// not provide one here.
    /// </summary>
    public static GroupRecipientViewModel CreateFrom(Group group)
    {
        return new GroupRecipientViewModel(
            group.Id,
            group.Name,
            group.InstitutionCode,
            string.Empty);
    }

    public static ProfileRecipientViewModel CreateFrom(EventProfileDetails eventProfile)
    {
        var email = eventProfile.Email;
        var displayName = eventProfile.FullName;
        var profileId = eventProfile.ProfileId;
        var shortName = eventProfile.ShortName;
        // The picture URL is wrapped in download arguments, so the image is fetched later and not
        // stored as a ready image.
        var profilePictureArg = new DownloadFileFromAulaArguments { Url = eventProfile.ProfilePictureUrl };
        var instPId = eventProfile.InstitutionProfileId;
        var metadata = eventProfile.Metadata;
        
        return new ProfileRecipientViewModel(
            welnoraEmail: email,
            entityName: displayName,
            profileId: profileId,
            shortName: shortName,
            profilePicture: profilePictureArg,
            role: AutoMapperConfig.AulaMapper.Map<PortalRole>(eventProfile.Role),
            institutionProfileId: instPId,
            metadata: metadata);
    }

    public static GroupHomeRecipientViewModel CreateFrom(InvitedGroupHome eventProfile)
    {
        var displayName = eventProfile.groupHomeName;
        var staffType = 4;//to create a nuteral looking icon color
        // The short name is made from initials because this source provides no short name of its
        // own.
        var shortName = GetShortNameOfOtp(eventProfile.groupHomeName);
        // The metadata line describes the child the group home was invited for. Its parts are
        // joined with a single space even when either part is empty.
        var metadata = eventProfile.regardingChildDisplayName + " " + eventProfile.regardingChildMetaData;
        var groupHomeId = eventProfile.groupHomeId;
        var otpInboxId = eventProfile.otpInboxId;
        var regardingChildId = eventProfile.regardingChildId;

        return new GroupHomeRecipientViewModel(null, displayName, null, null, null, (PortalRole)staffType,
        null, shortName, null, UserRelationType.Otp, null, false, null, null, metadata, groupHomeId, otpInboxId, regardingChildId);
    }

    /// <summary>
    /// Takes the uppercased first letter of each word. For example, "  north  house " is trimmed
    /// and split, dropping empty entries, to "north" and "house", which gives "NH". Null, empty or
    /// whitespace-only input gives an empty string.
    /// </summary>
    private static string GetShortNameOfOtp(string fullName)
    {
        if (string.IsNullOrWhiteSpace(fullName))
            return string.Empty;

        return new string(fullName.Trim()
            .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Where(w => !string.IsNullOrWhiteSpace(w))
            .Select(w => char.ToUpperInvariant(w[0]))
            .ToArray());
    }

    public static ProfileRecipientViewModel CreateFrom(AulaFileResultProfileDto dto)
    {
        var displayName = dto.Name;
        var role = PortalRole.Employee;
        var instutionProfileId = dto.InstProfileId;
        return new ProfileRecipientViewModel(entityName: displayName, profileId: dto.ProfileId, role: role, institutionProfileId: instutionProfileId);
    }

    public static ProfileRecipientViewModel CreateFrom(DTOs.AddRecipientToThreadDTOs.Recipient recipient)
    {
        return new ProfileRecipientViewModel(recipient.Email, recipient.DisplayName, role: recipient.PortalRole,
        profileId: recipient.ProfileId, institutionProfileId: recipient.InstitutionProfileId);
    }

    public static ProfileRecipientViewModel CreateFrom(ChildProfile c)
    {
        var displayName = c.Name;
        var role = PortalRole.Employee;
        var instutionProfileId = c.InstProfileId;
        return new ProfileRecipientViewModel(entityName: displayName, shortName: c.ShortName, profileId: c.ProfileId, role: role, institutionProfileId: instutionProfileId);
    }

    /// <summary>
    /// Chooses the subclass from the mailbox owner's recipient type. Any type that is neither
    /// InstitutionProfile nor OtpInbox falls through to a common inbox.
    /// </summary>
    public static RecipientViewModel CreateFrom(IMessageRecipient recipient)
    {
        switch (recipient.MailBoxOwner.RecipientType)
        {
            case RecipientApiType.InstitutionProfile:
                var displayNameInstProfile = recipient.FullName;
                var shortNameInstProfile = recipient.ShortName;
                // A missing picture URL becomes an empty string, so the download arguments never
                // carry null.
                var profilePictureInstProfileArg = new DownloadFileFromAulaArguments { Url = recipient.ProfilePictureUrl ?? string.Empty };
                // For institution profiles, the mailbox owner's Id is used as the institution
                // profile id.
                var instPidInstProfile = recipient.MailBoxOwner.Id;
                var metadataInstProfile = recipient.Metadata;
                return new ProfileRecipientViewModel(entityName: displayNameInstProfile, profileId: recipient.MailBoxOwner.ProfileId,
                        role: recipient.MailBoxOwner.PortalRole ?? default(PortalRole), shortName: shortNameInstProfile,
                        profilePicture: profilePictureInstProfileArg, institutionProfileId: instPidInstProfile, metadata: metadataInstProfile);
            case RecipientApiType.OtpInbox:
                var displayNameOtp = recipient.FullName;
                var role = recipient.MailBoxOwner.PortalRole ?? default(PortalRole);
                var profileId = recipient.MailBoxOwner.ProfileId;
                var shortName = recipient.ShortName;
                var staffType = 3;//to create a nuteral looking icon color
                var profilePictureArg = new DownloadFileFromAulaArguments { Url = recipient.ProfilePictureUrl ?? string.Empty };
                var isFulltime = false;
                var metadata = recipient.Metadata;
                var otpInboxId = recipient.MailBoxOwner.OtpInboxId;

                // The group-home entry built from a thread gets an OTP inbox id but no group-home
                // id.
                return new GroupHomeRecipientViewModel(null,
                            displayNameOtp, null, null, null, role, profileId, shortName, null,
                            (UserRelationType)staffType, profilePictureArg, isFulltime, null, null, metadata, null, otpInboxId, null);
            default://CommonInboxRecipientType
                // Common inboxes are labelled by appending the shared common-inbox caption in
                // parentheses. For example, FullName "Office" becomes "Office (caption)".
                return new CommonInboxRecipientViewModel(recipient.MailBoxOwner.Id, recipient.FullName + $" ({ThreadSubscriptionInfoViewModel.CommonInboxesText})", recipient.ShortName);
        }
    }

    public override string ToString()
    {
        return DisplayName;
    }

    //this is more of a helper method
    protected void InitCommon(string entityName, string institutionCode, string? metaDataString = null)
    {
        InstitutionCode = institutionCode;
        DisplayNameHolder = BuildNameAndMetadataString(entityName, metaDataString);
    }

    public string Text => ToString();
    public string ResultText => Text;
    public bool CommunicationBlock { get; set; } = false;

    /// <summary>
    /// By default the expand button follows the config flag alone. Subclasses can add their own
    /// conditions.
    /// </summary>
    public virtual bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
    {
        return !config.HideExpandButton;
    }

    public abstract bool IsAbleToSelect(SearchRecipientCellDataConfig config);

    public abstract int CompareTo(RecipientViewModel obj);

    /// <summary>
    /// Two recipients are equal when the other object's CompareTo returns 0, so distinct instances
    /// with the same identity match. Any object that is not a recipient, including null, falls back
    /// to the default object equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is RecipientViewModel r)
        {
            return r.CompareTo(this) == 0;
        }
        return base.Equals(obj);
    }

/// <summary>
/// Uses the default factories, so profiles become ProfileRecipientViewModel and groups become
/// GroupRecipientViewModel. The cancellation token is passed on to the search call.
/// </summary>
public static async Task<List<AutoCompleteGroupData<RecipientViewModel>>> GetAutoCompleteGroupDatas
    (SearchRecipientParameters parameters, CancellationToken ctoken)
{
    var apiResult =
        await new SearchServiceManager().SearchForRecipients(parameters, ctoken);
    return GroupDataFromResult<ProfileRecipientViewModel, GroupRecipientViewModel>(apiResult.Data, parameters.FilterDelegate);
}

    /// <summary>
    /// Same search as above, but the caller supplies the factories, so the lists can hold
    /// specialised profile and group subclasses.
    /// </summary>
    public static async Task<List<AutoCompleteGroupData<RecipientViewModel>>> GetAutoCompleteGroupDatas<TRecipient, TGroup>
    (SearchRecipientParameters parameters, CancellationToken ctoken,
    Func<SearchResultProfileItemFindRecipients, TRecipient> generateProfile, Func<SearchResultGroupItem, TGroup> generateGroup) 
    where TRecipient : ProfileRecipientViewModel where TGroup : GroupRecipientViewModel
    {
        var apiResult =
        await new SearchServiceManager().SearchForRecipients(parameters, ctoken);
        return GroupDataFromResult<TRecipient, TGroup>(apiResult.Data, parameters.FilterDelegate, generateProfile, generateGroup);
    }

    /// <summary>
    /// Runs the combined profile-and-group search in place of the recipient search. The response is
    /// shaped the same way through GroupDataFromResult.
    /// </summary>
    public static async Task<List<AutoCompleteGroupData<RecipientViewModel>>> GetAutoCompleteGroupDatas
    (SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken)
    {
        var apiResult =
            await new SearchServiceManager().SearchForProfilesAndGroups(parameters, ctoken);
        return GroupDataFromResult<ProfileRecipientViewModel, GroupRecipientViewModel>(apiResult.Data, parameters.FilterDelegate);
    }

    public static async Task<List<AutoCompleteGroupData<RecipientViewModel>>> GetAutoCompleteGroupDatas<TRecipient, TGroup>
    (SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken,
    Func<SearchResultProfileItemFindRecipients, TRecipient> generateProfile, Func<SearchResultGroupItem, TGroup> generateGroup) 
    where TRecipient : ProfileRecipientViewModel where TGroup : GroupRecipientViewModel
    {
        var apiResult =
            await new SearchServiceManager().SearchForProfilesAndGroups(parameters, ctoken);

        return GroupDataFromResult<TRecipient, TGroup>(apiResult.Data, parameters.FilterDelegate, generateProfile, generateGroup);
    }

    /// <summary>
    /// Builds the autocomplete sections. Profiles that pass the filter are grouped by role, then
    /// common inboxes that pass the filter are added, then groups. Groups are not run through the
    /// filter delegate. A null response gives an empty list.
    /// </summary>
    public static List<AutoCompleteGroupData<RecipientViewModel>> GroupDataFromResult<TRecipient, TGroup>(SearchRecipientResponse response,
        SearchRecipientsFilterDelegate filterDelegate, Func<SearchResultProfileItemFindRecipients, TRecipient> generateProfile = null,
        Func<SearchResultGroupItem, TGroup> generateGroup = null, OrderingProfileData orderingProfileData = null,
        GenerateGroupsDelegate<TGroup> generateAutoCompleteGroup = null)
        where TRecipient : ProfileRecipientViewModel where TGroup : GroupRecipientViewModel
    {
        // Missing factories fall back to the matching CreateFrom overloads, with the result cast
        // to the requested subclass.
        if (generateProfile == null)
        {
            generateProfile = (SearchResultProfileItemFindRecipients profileResult) => (TRecipient)CreateFrom(profileResult);
        }
        if (generateGroup == null)
        {
            generateGroup = (SearchResultGroupItem groupResult) => (TGroup)CreateFrom(groupResult);
        }

        var result = new List<AutoCompleteGroupData<RecipientViewModel>>();

        if (response == null)
        {
            return result;
        }
        var profiles = filterDelegate.FilterProfiles(response.Profiles);
        if (profiles.Any())
        {
            // GroupBy keeps the order in which each role first appears among the filtered
            // profiles, unless orderingProfileData reorders the groups.
            var profileGroups =
                    profiles
                    .GroupBy(x => x.Role)
                    .AsEnumerable();
            if (orderingProfileData != null)
            {
                profileGroups = orderingProfileData(profileGroups);
            }
            // Child, Guardian and Employee get translated, uppercased titles; any other role gets
            // an empty title. For example, profiles with roles Employee, Child, Employee give two
            // sections: EMPLOYEE with two entries, then CHILDREN with one.
            var groups =
                profileGroups.Select(group =>
                {
                    var titleKey = string.Empty;
                    switch (group.Key)
                    {
                        case PortalRole.Child:
                            titleKey = "SEARCH_FILTER_CHILDREN_LABEL".Translate();
                            break;
                        case PortalRole.Guardian:
                            titleKey = "SEARCH_RECIPIENT_GUARDIAN".Translate();
                            break;
                        case PortalRole.Employee:
                            titleKey = "SEARCH_RECIPIENT_EMPLOYEE".Translate();
                            break;
                    }
                    return new AutoCompleteGroupData<RecipientViewModel>
                    {
                        Data = group.Select(generateProfile).ToList(),
                        Name = titleKey.ToUpper()
                    };
                });
            // The role sections are built lazily and are only created here, when AddRange
            // enumerates them.
            result.AddRange(groups);
        }
        var otps = filterDelegate.FilterCommonInboxes(response.CommonInboxes);
        if (otps.Any())
        {
            result.Add(new AutoCompleteGroupData<RecipientViewModel>
            {
                Data = otps.Select(x => new CommonInboxRecipientViewModel(x)).OfType<RecipientViewModel>().ToList(),
                Name = "SEARCH_RECIPIENT_COMMON_INBOX".Translate().ToUpper()
            });
        }
        if (response.Groups.Any())
        {
            var resultList = response.Groups.Select(generateGroup).ToList();
            // A custom group delegate receives the group list and the sections built so far, and
            // its return value replaces the whole result.
            if (generateAutoCompleteGroup != null)
            {
                result = generateAutoCompleteGroup(resultList, result);
            }
            else
            {
                var groupList = new AutoCompleteGroupData<RecipientViewModel>
                {
                    Data = resultList,
                    Name = "SEARCH_RECIPIENT_GROUP".Translate().ToUpper()
                };
                // Without a delegate, groups go in front. For example, role sections [CHILDREN,
                // EMPLOYEE] plus one common inbox and any groups give [GROUP, CHILDREN, EMPLOYEE,
                // COMMON INBOX].
                result.Insert(0, groupList);
            }
            
        }
        return result;
    }
    /// <summary>
    /// The base class has no image, so it returns null. Callers must handle null for recipients
    /// that do not override this.
    /// </summary>
    public virtual ImageViewModel GetProfileImageViewModel()
    {
        return null;
    }

    public virtual void ClearExpandable() { }
    /// <summary>
    /// Non-expandable recipients return null here and from GetExpandableData, not an empty
    /// sequence. Expanding stays false.
    /// </summary>
    public virtual IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config)
    {
        return null;
    }

    public virtual bool Expanding => false;

    /// <summary>
    /// Excluded from Newtonsoft.Json serialization, so the link to the parent entry is not written
    /// when a recipient is serialized.
    /// </summary>
    [JsonIgnore]
    public ISearchRecipientCellData UpperLevelEntity { get; set; }
    public virtual void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null) { }

    public virtual IEnumerable<ISearchRecipientCellData> GetExpandableData()
    {
        return null;
    }

    /// <summary>
    /// Contains calls the overridden Equals, so an entry counts as selected when any selected item
    /// compares equal to it, even if it is a different instance.
    /// </summary>
    public bool IsItemSelected(List<IControlWithText> selectedData)
    {
        return selectedData.Contains(this);
    }

    /// <summary>
    /// Appends the metadata after a single space only when it is non-empty. For example, ("X",
    /// null) gives "X" and ("X", "5B") gives "X 5B".
    /// </summary>
    public static string BuildNameAndMetadataString(string name, string metadata)
    {
        var s = !string.IsNullOrEmpty(metadata) ? " " + metadata : string.Empty;
        return name + s;
    }

}

/// <summary>
/// Pairs the CompareTo-based Equals with a hash taken from each subclass's identifier, so
/// recipients can be used as keys and in distinct or set operations.
/// </summary>
public class RecipientViewModelComparer : EqualityComparer<RecipientViewModel>
{
    public override bool Equals(RecipientViewModel x, RecipientViewModel y)
    {
        // This is a reference check, which also treats two nulls as equal. The null check that
        // follows then keeps Equals from being called on null.
        if (x == y)
        {
            return true;
        }
        if (x == null || y == null)
        {
            return false;
        }
        return x.Equals(y);
    }

    public override int GetHashCode(RecipientViewModel obj)
    {
        // Type tests run in order and the first match decides the hash, so a group-home entry
        // always hashes by its group-home id. Recipients of any other type hash to 0.
        if (obj is GroupHomeRecipientViewModel grpHome)
        {
            return grpHome.GroupHomeID.GetHashCode();
        }
        if (obj is GroupRecipientViewModel grp)
        {
            return grp.GroupId.GetHashCode();
        }
        if (obj is CommonInboxRecipientViewModel ciResult)
        {
            return ciResult.CommonInboxId.GetHashCode();
        }
        if (obj is ProfileRecipientViewModel pResult)
        {
            return pResult.InstitutionProfileId.GetHashCode();
        }
        return 0;
    }
}
