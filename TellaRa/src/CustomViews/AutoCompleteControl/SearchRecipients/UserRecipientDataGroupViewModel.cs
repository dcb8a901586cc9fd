/*
 * Groups the recipient profiles that share one relation type into a single row, and selecting the
 * row cascades to every profile. Its expandable children are exactly its profiles, copied into a
 * list on first load. The row counts as selected only when all of those profiles are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    public class UserRecipientDataGroupViewModel : ISearchRecipientCellData
    {
        /// <summary>
        /// The explicit interface IsAbleToSelect below ignores this property and decides by role
        /// alone.
        /// </summary>
        public bool IsAbleToSelect { get; set; } = true;
        public UserRecipientDataGroupViewModel(UserRelationType role, IEnumerable<ProfileRecipientViewModel> profiles, string institutionCode)
        {
            Profiles = profiles;
            Role = role;
            InstitutionCode = institutionCode;
        }

        public IEnumerable<ProfileRecipientViewModel> Profiles { get; }
        public IEnumerable<ProfileRecipientViewModel> ExpandableData { get; set; }
        public string InstitutionCode { get; }
        public int? NumberOfAdultParticipants { get; set; }
        public int? NumberOfChildParticipants { get; set; }

        public UserRelationType Role { get; }

        public string Text => Role.ToFriendlyString() ?? string.Empty;

        public string ResultText => Text;

        public bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
        {
            return !config.HideExpandButton;
        }

        public bool Expanding => ExpandableData != null;

        public void ClearExpandable()
        {
            ExpandableData = null;
        }

        public IEnumerable<ISearchRecipientCellData> GetExpandableData()
        {
            return ExpandableData;
        }

        /// <summary>
        /// Uses All, so a group with no profiles counts as selected.
        /// </summary>
        public bool IsItemSelected(List<IControlWithText> selectedData)
        {
            return Profiles.All(x => selectedData.Contains(x));
        }

        /// <summary>
        /// Ignores both arguments; the copy stays cached in ExpandableData until ClearExpandable
        /// resets it.
        /// </summary>
        public IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config)
        {
            ExpandableData = Profiles.ToList();
            return ExpandableData;
        }

        /// <summary>
        /// Applies one state to every profile: toggleSelected if given, otherwise the group's state
        /// before the call, so a fully selected group is toggled as a whole rather than profile by
        /// profile.
        /// </summary>
        public async void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null)
        {
            var selected = IsItemSelected(selectedItems.Cast<IControlWithText>().ToList());
            if (ExpandableData == null)
            {
                LoadExpandable(selectedItems, config);
            }

            foreach (var item in ExpandableData ?? new List<ProfileRecipientViewModel>())
            {
                item.OnEntitySelected(selectedItems, config, toggleSelected ?? selected);
            }
        }

        bool ISearchRecipientCellData.IsAbleToSelect(SearchRecipientCellDataConfig config)
        {
            // Selectable only when the config's recipient type includes this group's relation
            // role.
            return SearchRecipientTypeEnumHelper.CompareRole(Role, config.SearchRecipientType);
        }
    }
}
