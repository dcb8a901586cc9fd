using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Helpers;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.Utils;
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// One role of a group as a recipient ("5A (guardians)"): it expands into the group's members
    /// of that role, fetched on demand. Equal to any other grouping of the same group and role.
    /// </summary>
    public class RecipientRoleGroupingViewModel : ISearchRecipientCellData
    {
        public RecipientRoleGroupingViewModel(GroupRecipientViewModel group, PortalRole portalRole, SearchRecipientTypeEnum searchRecipientType, string institutionCode)
            : this(group.GroupId, GroupNameWithInstitution(group.GroupNameWithoutMetadata ?? group.DisplayName, group.InstitutionName),
                portalRole, institutionCode, group.InstitutionName, group.MembershipCount, group.AllowMembersToBeShown)
        {
            SearchRecipientType = searchRecipientType;
            UpperLevelEntity = group;
        }

        public RecipientRoleGroupingViewModel()
        {
        }

        public RecipientRoleGroupingViewModel(long groupId, string groupName, PortalRole portalRole, string institutionCode,
            string institutionName = null, MembershipCountResultModel membershipCount = null, bool allowMembersToBeShown = true)
        {
            GroupId = groupId;
            GroupNameAndInstitutionName = groupName;
            PortalRole = portalRole;
            InstitutionCode = institutionCode;
            InstitutionName = institutionName;
            MembershipCount = membershipCount;
            AllowMembersToBeShown = allowMembersToBeShown;
        }

        public RecipientRoleGroupingViewModel(DraftGroupWithPortalRoleRecipient draft)
            : this(draft.GroupId, draft.GroupName, draft.PortalRole, draft.InstitutionCode)
        {
            Profiles = draft.Profiles?.Select(p => new ProfileRecipientViewModel(p) { UpperLevelEntity = this }).ToList();
            UpperLevelEntity = draft.UpperLevelEntity != null ? SQLiteMessageDraftHelper.MapSQLiteModelToRecipient(draft.UpperLevelEntity) : null;
        }

        public long GroupId { get; set; }
        public string GroupNameAndInstitutionName { get; set; }

        /// <summary>
        /// The group's name as the event form sets and reads it; the same text as GroupNameAndInstitutionName.
        /// </summary>
        public string GroupName
        {
            get => GroupNameAndInstitutionName;
            set => GroupNameAndInstitutionName = value;
        }
        public PortalRole PortalRole { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public SearchRecipientTypeEnum SearchRecipientType { get; set; }
        public MembershipCountResultModel MembershipCount { get; set; }
        public bool AllowMembersToBeShown { get; set; }
        public bool ShowExpandableButton { get; set; }
        public int? NumberOfAdultParticipants { get; set; }
        public int? NumberOfChildParticipants { get; set; }

        /// <summary>
        /// Guardian groupings may also reach the group's OTP inboxes (foster homes of the children).
        /// </summary>
        public bool ShouldIncludeOtpInGuardianSubGroup { get; set; }

        /// <summary>
        /// The group this grouping was expanded from, if any.
        /// </summary>
        [JsonIgnore]
        public ISearchRecipientCellData UpperLevelEntity { get; set; }

        /// <summary>
        /// The members of the role, once PrepareProfiles has run.
        /// </summary>
        public List<ProfileRecipientViewModel> Profiles { get; set; }

        [JsonIgnore]
        public List<ProfileRecipientViewModel> ExpandableData { get; set; }

        public string DisplayName => $"{GroupNameAndInstitutionName} ({PortalRole.ToFriendlyString()})";
        public string Text => DisplayName;
        public string ResultText => Text;
        public override string ToString() => DisplayName;

        private static string GroupNameWithInstitution(string groupName, string institutionName)
        {
            return string.IsNullOrEmpty(institutionName) ? groupName : $"{groupName} ({institutionName})";
        }

        /// <summary>
        /// Every guardian grouping of the list includes the OTP inboxes, other groupings do not.
        /// </summary>
        public static void SetShouldIncludeOtpInGuardianSubgroups(IEnumerable<ISearchRecipientCellData> recipients)
        {
            foreach (var grouping in recipients?.OfType<RecipientRoleGroupingViewModel>() ?? Enumerable.Empty<RecipientRoleGroupingViewModel>())
            {
                grouping.ShouldIncludeOtpInGuardianSubGroup = grouping.PortalRole == PortalRole.Guardian;
            }
        }

        /// <summary>
        /// Fetches the members of the role; OTP inboxes come along for a guardian grouping when
        /// asked for.
        /// </summary>
        public async Task<List<ProfileRecipientViewModel>> GetMemberships(bool includeOtp)
        {
            var roles = new List<PortalRole> { PortalRole };
            if (includeOtp && PortalRole == PortalRole.Guardian)
            {
                roles.Add(PortalRole.Otp);
            }
            return await new GroupServiceManager().GetMembershipsLight(GroupId, GroupNameAndInstitutionName, roles) ?? new List<ProfileRecipientViewModel>();
        }

        /// <summary>
        /// Loads the members once; later calls keep the loaded list.
        /// </summary>
        public async Task PrepareProfiles(bool? includeOtp = null)
        {
            if (Profiles != null)
            {
                return;
            }
            var profiles = await GetMemberships(includeOtp ?? ShouldIncludeOtpInGuardianSubGroup);
            profiles.ForEach(p => p.UpperLevelEntity = this);
            Profiles = profiles;
        }

        /// <summary>
        /// Drops members of another role, keeping OTP inboxes only where the grouping includes them.
        /// </summary>
        public void FilterOutWrongMemberships()
        {
            Profiles?.RemoveAll(p => p.PortalRole != PortalRole
                                     && !(ShouldIncludeOtpInGuardianSubGroup && PortalRole == PortalRole.Guardian && (p.PortalRole == PortalRole.Otp || p.OtpInboxId.HasValue)));
        }

        public ImageViewModel GetProfileImageViewModel()
        {
            return new ImageViewModel().InitInitials(UserUtils.InstitutionAbbreviation(InstitutionCode), ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
        }

        #region ISearchRecipientCellData

        public bool Expanding => ExpandableData?.Any() ?? false;

        public bool IsAbleToSelect(SearchRecipientCellDataConfig config)
        {
            return SearchRecipientTypeEnumHelper.CompareRole(PortalRole, config.SearchRecipientType);
        }

        public bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
        {
            return !config.HideExpandButton && AllowMembersToBeShown && ShowExpandableButton;
        }

        public bool IsItemSelected(List<IControlWithText> selectedData)
        {
            return selectedData.Contains(this);
        }

        public void ClearExpandable()
        {
            ExpandableData = null;
        }

        public IEnumerable<ISearchRecipientCellData> GetExpandableData()
        {
            return ExpandableData;
        }

        /// <summary>
        /// The members become the nested rows; a selected grouping selects them all.
        /// </summary>
        public IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config)
        {
            ExpandableData = Profiles ?? new List<ProfileRecipientViewModel>();
            if (selectedItems.Contains(this))
            {
                ExpandableData.ForEach(p => p.OnEntitySelected(selectedItems, config, false));
            }
            return ExpandableData;
        }

        /// <summary>
        /// Loaded members follow the grouping. Deselecting also deselects the group it came from;
        /// selecting the last unselected role of a group selects the group.
        /// </summary>
        public void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null)
        {
            if (!IsAbleToSelect(config))
            {
                return;
            }

            var deselect = toggleSelected ?? selectedItems.Contains(this);
            if (deselect)
            {
                selectedItems.RemoveAll(x => Equals(x));
                if (UpperLevelEntity != null)
                {
                    selectedItems.Remove(UpperLevelEntity);
                }
            }
            else
            {
                if (!selectedItems.Contains(this))
                {
                    selectedItems.Add(this);
                }
                if (UpperLevelEntity is GroupRecipientViewModel group
                    && group.IsAbleToSelect(config)
                    && !selectedItems.Contains(group)
                    && (group.RecipientsInGroupData?.All(selectedItems.Contains) ?? false))
                {
                    selectedItems.Add(group);
                }
            }

            ExpandableData?.ForEach(p => p.OnEntitySelected(selectedItems, config, deselect));
        }

        #endregion

        public override bool Equals(object obj)
        {
            return obj is RecipientRoleGroupingViewModel other && other.GroupId == GroupId && other.PortalRole == PortalRole;
        }

        public override int GetHashCode()
        {
            return (GroupId, PortalRole).GetHashCode();
        }
    }
}
