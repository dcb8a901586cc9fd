/*
 * Represents a shared inbox as a recipient in the recipient search and selection lists, and as a
 * stored draft recipient. Every constructor except the parameterless one sets CommonInboxId, and
 * identity rests on it: Equals and CompareTo both key on the id, so two instances with the same id
 * count as the same entry in a selection list. OnEntitySelected adds or removes the inbox in the
 * caller's list, and on removal it also drops an enclosing role group. The inbox never offers an
 * expand button and draws its avatar from ShortName initials.
 */
using System;
using System.Collections.Generic;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Models.Search;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.Utils;
using IdentityModel;
using I18NPortable;
using static MonkeyCache.SQLite.Barrel;

namespace TellaRa.ViewModels
{
    public class CommonInboxRecipientViewModel : RecipientViewModel
    {
        public CommonInboxRecipientViewModel()
        {
            
        }
        
        public CommonInboxRecipientViewModel(long commonInboxId, string displayName)
        {
            Init(commonInboxId, displayName);
        }

        public CommonInboxRecipientViewModel(long commonInboxId, string displayName, string shortName)
        {
            Init(commonInboxId, displayName, null, shortName);
        }

        public CommonInboxRecipientViewModel(SearchResultCommonInboxItem commonInboxItem)
        {
            Init(commonInboxItem.Id, commonInboxItem.Name, commonInboxItem.InstitutionName);
        }

        /// <summary>
        /// Only the inbox id is read from the draft here; everything else is left to the base
        /// constructor.
        /// </summary>
        public CommonInboxRecipientViewModel(DraftCommonInboxRecipient sqLiteDraft) : base(sqLiteDraft)
        {
            this.CommonInboxId = sqLiteDraft.CommonInboxId;
        }
      
        /// <summary>
        /// A null or empty shortName leaves ShortName as it was. An institution name is appended in
        /// parentheses, so display name "Office" with institution "North" gives "Office (North)".
        /// </summary>
        private void Init(long commonInboxId, string displayName, string institutionName = null, string shortName = null)
        {
            this.Type = RecipientType.Profile; //Currently CommonInbox is treated as a Profile
            this.CommonInboxId = commonInboxId;
            this.DisplayNameHolder = displayName;

            if (!string.IsNullOrEmpty(shortName))
            {
                this.ShortName = shortName;
            }
            if (!string.IsNullOrEmpty(institutionName))
            {
                this.DisplayNameHolder += $" ({institutionName})";
            }
        }

        public override void OnEntitySelected(List<TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.ISearchRecipientCellData> selectedItems, TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.SearchRecipientCellDataConfig config, bool? toggleSelected = null)
        {
            if (!IsAbleToSelect(config))
                return;
            
            // An explicit toggleSelected wins over the list check: true means deselect and false
            // means select, whatever the list currently holds.
            bool isSelected = toggleSelected ?? selectedItems.Contains(this);

            if (isSelected)
            {
                selectedItems.Remove(this);
                // Deselecting an inbox that sits under a role grouping also removes that grouping
                // from the selection.
                if (this.UpperLevelEntity is RecipientRoleGroupingViewModel upperLevelRole)
                {
                    selectedItems.Remove(upperLevelRole);
                }
            }
            else
            {
                // Contains goes through Equals, so another instance with the same CommonInboxId
                // blocks a duplicate add.
                if (!selectedItems.Contains(this))
                    selectedItems.Add(this);
            }
        }
        
        

        public long CommonInboxId { get; set; }

        #region Compare

        public override bool Equals(object obj)
        {
            if (obj is CommonInboxRecipientViewModel comparingObj)
            {
                return comparingObj.CommonInboxId == this.CommonInboxId;
            }

            return base.Equals(obj);
        }

        public override int CompareTo(RecipientViewModel obj)
        {
            // Shared inboxes are ordered among themselves by inbox id, consistent with Equals,
            // and are placed after any other recipient.
            if (obj is CommonInboxRecipientViewModel comparingObj)
            {
                return this.CommonInboxId.CompareTo(comparingObj.CommonInboxId);
            }

            return 1;
        }
        
        /// <summary>
        /// Always true here, so the guard in OnEntitySelected never returns early for this class.
        /// </summary>
        public override bool IsAbleToSelect(SearchRecipientCellDataConfig config)
        {
            return true;
        }

        public override bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
        {
            return false;
        }

        public override ImageViewModel GetProfileImageViewModel()
        {
            var imgViewModel = new ImageViewModel();
            // The avatar initials come from ShortName; when no short name was given, whatever
            // value the base holds is used.
            return imgViewModel.InitInitials(this.ShortName, ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
        }
        
        #endregion
    }
}
