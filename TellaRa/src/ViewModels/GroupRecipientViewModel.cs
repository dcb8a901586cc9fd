/*
 * Represents a group as a recipient in search and selection lists, as a document share target and
 * as a calendar landscape entity. The main constructor builds a metadata suffix from the
 * institution name and member count, and hands it to InitCommon along with the raw name.
 * LoadExpandable lazily builds one role grouping per portal role the search config allows. It
 * caches them in RecipientsInGroupData and exposes them through ExpandableData, which drives
 * Expanding. OnEntitySelected toggles the group in the caller's selection list and passes the
 * change down to the cached role groupings.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Models.Document;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.SQLiteData.Models.MessageDrafts;
using Newtonsoft.Json;
using I18NPortable;
using static MonkeyCache.SQLite.Barrel;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.Interfaces;
using TellaRa.Interfaces.Calendar;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.ViewModels
{
    public class GroupRecipientViewModel : RecipientViewModel, IDocumentRecipient, ILandscapeEntity
    {
        public long EntityId => this.GroupId;
        /// <summary>
        /// Builds a new image view model on every read.
        /// </summary>
        public ImageViewModel LandscapeImageViewModel => GetProfileImageViewModel();
        public bool BelongToBirthdayEvent(BirthdayViewModel birthday)
        {
            return false;
        }

        public bool BelongToEvent(BaseEventViewModel ev)
        {
            // The event decides membership from the group id.
            return ev.IsBelongToGroupId(this.GroupId);
        }

        public static string AccessChosen => "ACCESS_CHOSEN".Translate();
        public static string AccessNotChosen => "ACCESS_NOT_CHOSEN".Translate();
        
        public string AccessGroupChosen => DisplayName + " " + AccessChosen;
        
        #region Ctr

        public GroupRecipientViewModel()
        {
            
        }

        /// <summary>
        /// Only GroupId is read from the draft; everything else is left to the base constructor.
        /// </summary>
        public GroupRecipientViewModel(DraftGroupRecipient sqLiteDraftData) : base(sqLiteDraftData)
        {
            this.GroupId = sqLiteDraftData.GroupId;
        }
        
        public long GroupId { get; set; }
        public string GroupNameWithoutMetadata { get; set; }
        public string InstitutionName { get; set; }

        public bool AllowMembersToBeShown { get; set; }
        public MembershipCountResultModel MembershipCount{ get; set; }
        
        /// <summary>
        /// Institution code, institution name and short name are passed as null, so the metadata
        /// shows only a member count when the DTO has one.
        /// </summary>
        public GroupRecipientViewModel(SecureDocumentShareWithGroupDto item):
            this(item.Id, item.Name, null, null, item.MembershipCount, null, item.AllowMembersToBeShown)
        {
            this.CanEdit = item.CanEdit;
        }
      
        public GroupRecipientViewModel(
            long id, string entityName, string institutionCode, string institutionName, MembershipCountResultModel membershipCount = null,
            string shortName = null, bool allowMembersToBeShown = true)
        {
            this.GroupId = id;
            Type = RecipientType.Group;

            this.ShortName = shortName;
            
            this.AllowMembersToBeShown = allowMembersToBeShown;

            MembershipCount = membershipCount;
            
            // Keeps the plain name next to the metadata string that InitCommon receives.
            this.GroupNameWithoutMetadata = entityName;
            this.InstitutionName = institutionName;
            this.InitCommon(entityName, institutionCode, CreateMetadataString(institutionName, MembershipCount?.Total));
        }

        /// <summary>
        /// For example, institution "North" with 3 members gives "(North) - 3 " followed by the
        /// plural text. A count of 0 also takes the plural key; only exactly 1 takes the singular.
        /// With no institution the result starts with " - ", and with neither value it is empty.
        /// </summary>
        public static string CreateMetadataString(string institutionName, long? memberCount = null)
        {
            //Rule (1513929533): when searching for a group we must display instituion and number of members
           //Add Institution Name
            string metaData = string.Empty;
            if (!string.IsNullOrEmpty(institutionName))
            {
                metaData += $"({institutionName})";
            }
            
            //Add members count
            if (memberCount.HasValue)
            {
                var memberStr = memberCount > 1 || memberCount == 0 ? "GROUPS_MEMBERS".Translate() : "GROUPS_MEMBER".Translate();
                metaData += $" - {memberCount} {memberStr}"; 
            }

            return metaData;
        }

        #endregion

        #region methods and properties

        #region RecipientViewModel

        /// <summary>
        /// Returns 0 only for a group with the same GroupId, and 1 for anything else, including
        /// groups with lower ids.
        /// </summary>
        public override int CompareTo(RecipientViewModel obj) => obj switch
        {
            GroupRecipientViewModel group when this.GroupId == group.GroupId => 0,
            _ => 1
        };

        public override ImageViewModel GetProfileImageViewModel()
        {
            var imgViewModel = new ImageViewModel();

            // Initials come from ShortName when it is set; otherwise
            // InstitutionCode.InstitutionAbbreviation() supplies them.
            imgViewModel.InitInitials(
                !string.IsNullOrEmpty(this.ShortName) ? this.ShortName : this.InstitutionCode.InstitutionAbbreviation(),
                ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
            return imgViewModel;
        }
        
        [JsonIgnore] public List<RecipientRoleGroupingViewModel> RecipientsInGroupData { get; set; }
        [JsonIgnore] public List<RecipientRoleGroupingViewModel> ExpandableData { get; set; }

        /// <summary>
        /// Only the shown list is cleared. RecipientsInGroupData stays cached, so Expanding turns
        /// false until the next LoadExpandable reuses the cache.
        /// </summary>
        public override void ClearExpandable()
        {
            this.ExpandableData = null;
        }
        
        public override IEnumerable<ISearchRecipientCellData> GetExpandableData()
        {
            return this.ExpandableData;
        }

        public override IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedData, SearchRecipientCellDataConfig config)
        {
            // A non-empty cache is reused as it is. A filtered list that came out empty on an
            // earlier call is rebuilt each time.
            if (this.RecipientsInGroupData?.Any() ?? false)
            {
                this.ExpandableData = this.RecipientsInGroupData;
                return this.RecipientsInGroupData;
            }

            // This is read before any roles exist, so it reflects only whether the group itself is
            // selected.
            bool isSelected = selectedData.Contains(this);
            
            this.RecipientsInGroupData = new List<RecipientRoleGroupingViewModel>();
                
            //Load roles
            var allRoles = new[] { PortalRole.Child, PortalRole.Guardian, PortalRole.Employee }
                .Select(portalRole => 
                    new RecipientRoleGroupingViewModel(this, portalRole, config.SearchRecipientType, this.InstitutionCode)).ToList();

            //This filtered list must only contain the roles that can be selected
            this.RecipientsInGroupData = allRoles.Where(x => x.IsAbleToSelect(config)).ToList();
            
            // When the group is already selected, each new role gets toggleSelected false, which
            // is the value meaning "select" under this method's own convention.
            if (isSelected)
            {
                this.RecipientsInGroupData.ForEach(x => x.OnEntitySelected(selectedData, config, false));
            }

            this.ExpandableData = this.RecipientsInGroupData;
            return this.RecipientsInGroupData;
        }

        public override void OnEntitySelected(List<TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.ISearchRecipientCellData> selectedItems, TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.SearchRecipientCellDataConfig config, bool? toggleSelected = null)
        {
            if (!IsAbleToSelect(config))
                return;
            
            bool isSelected = toggleSelected ?? selectedItems.Contains(this);

            if (isSelected)
                selectedItems.Remove(this);
            else
            {
                if (!selectedItems.Contains(this))
                    selectedItems.Add(this);
            }
            
            // Each loaded role receives the group's state from before the toggle as its
            // toggleSelected argument. Roles that are not loaded yet are not touched.
            if (this.RecipientsInGroupData?.Any() ?? false)
            {
                this.RecipientsInGroupData.ForEach(x => x.OnEntitySelected(selectedItems, config, isSelected));
            }
        }


        public override bool IsAbleToSelect(SearchRecipientCellDataConfig config)
        {
            // The bitwise AND is non-zero only when the config's SearchRecipientType flags include
            // the Group bit.
            return ((int) config.SearchRecipientType & (int) SearchRecipientTypeEnum.Group) > 0;
        }

        public override bool Expanding => this.ExpandableData?.Any() ?? false;

        /// <summary>
        /// The button follows the config alone, whether or not any roles would load.
        /// </summary>
        public override bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
        {
           return !config.HideExpandButton;
        }
        
        #endregion
        #region SEND SECURE FILE

        public bool CanEdit { get; set; }

        public bool IsImplicitSharing { get; set; }

        #endregion
        public bool IsSelected { get; set; }

        public string AccessibilityText
        {
            get => this.Text;
        }

        #endregion
    }
}
