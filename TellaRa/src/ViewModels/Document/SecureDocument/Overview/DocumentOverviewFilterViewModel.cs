using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DomainService.SecureDocument;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;
using TellaRa.Interfaces;
using TellaRa.Resx;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview
{
    /// <summary>
    /// This ViewModel is responsible to manage everything in Overview's UI which has relationship to DocumentFilter 
    /// Sets the source of those sections based on the data provided by Overview ViewModel.
    /// </summary>
    public class DocumentOverviewFilterViewModel
    {
        /// <summary>
        /// Section indexes of the IndexPath values returned by ChooseItem: filter, group, child
        /// profile and category, in that order.
        /// </summary>
        private const int FILTER_SECTION_INDEX = 0;
        private const int GROUP_SECTION_INDEX = 1;
        private const int INSTITUTION_PROFILE_SECTION_INDEX = 2;
        private const int CATEGORY_SECTION_INDEX = 3;

        private SearchServiceManager _searchServiceManager;
        private readonly SecureDocFilteringDomainService _domainService = new();

        /// <summary>
        /// The selected group list of Document's Filter
        /// </summary>
        public List<DocumentFilterRegardingGroup> SelectedGroups { get; } = new();

        /// <summary>
        ///  Contains all group list which is displayed in UI
        /// </summary>
        public List<DocumentFilterRegardingGroup> MyGroupsSource { get; set; } = new();

        /// <summary>
        /// Contains all inst profile list which is displayed in UI
        /// </summary>
        public List<DocumentFilterRegardingProfile> PossibleInstProfiles { get; set; } = new();

        /// <summary>
        /// Contains all category list which is displayed in UI
        /// </summary>
        public List<DocumentFilterCategory> PossibleCategories { get; set; } = new();

        /// <summary>
        /// Contains all filter list which is displayed in UI
        /// </summary>
        public List<DocumentFilter> PossibleFilters { get; set; } = new();

        /// <summary>
        /// Contains filter list which is shown in UI after searching
        /// </summary>
        public List<DocumentFilter> SearchedOriginalPossibleFilters { get; set; } = new();

        /// <summary>
        /// Contains group list which is shown in UI after searching
        /// </summary>
        public List<DocumentFilterRegardingGroup> SearchedOriginalPossibleGroups { get; set; } = new();

        /// <summary>
        /// Contains inst profile list which is shown in UI after searching
        /// </summary>
        public List<DocumentFilterRegardingProfile> SearchedOriginalPossibleInstProfiles { get; set; } = new();

        /// <summary>
        /// Contains category list which is shown in UI after searching
        /// </summary>
        public List<DocumentFilterCategory> SearchedOriginalPossibleCategories { get; set; } = new();

        public DocumentOverviewFilterViewModel()
        {
            // Municipal groups are left out. The rest are sorted with the Danish comparer so the
            // list follows Danish alphabetical order.
            MyGroupsSource = GroupManager.Instance.Groups
            .Where(x => x.GroupType != Enums.Groups.GroupTypeEnum.Municipal)
            .OrderBy(gr => gr.Name, StringUtils.DanishStringComparer)
            .Select(x => new DocumentFilterRegardingGroup(x)).ToList();
            _searchServiceManager = new SearchServiceManager();
        }

        /// <summary>
        /// The null-conditional returns null when no profile list is set. The other two Choosing
        /// properties have no such guard.
        /// </summary>
        public DocumentFilterRegardingProfile ChoosingInstProfile =>
            //When we are searching we need to get the selected item from Overview VM's inst profiles, not from the searched list
            PossibleInstProfiles?.FirstOrDefault(x => x.IsSelected);

        public DocumentFilterCategory ChoosingCategory =>
            //When we are searching we need to get the selected item from Overview VM's category list, not from the searched list
            PossibleCategories.FirstOrDefault(x => x.IsSelected);

        public DocumentFilter ChoosingFilter =>
            //When we are searching we need to get the selected item from Overview VM's filters, not from the searched list
            PossibleFilters.FirstOrDefault(x => x.IsSelected);

        /// <summary>
        /// This function is used to load the source lists 
        /// of all the sections, filtered by the search text
        /// </summary>
        public async Task LoadFilterData(string searchText)
        {
            //Get My groupes data of selected institutions
            var selectedInstitutionCode = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode).ToList();
            var myGroups = MyGroupsSource
                .Where(x => selectedInstitutionCode.Contains(x.InstitutionCode))
                .ToList();
            // With no search text, the searched lists point at the same list instances as the
            // Possible lists. Toggling an item in one is therefore seen in the other.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                // Only groups of the currently selected institutions are offered. Groups the user
                // already chose are moved to the top.
                SearchedOriginalPossibleGroups = _domainService.GetFilteringGroupsWithSelectedGroupsAtTop(myGroups, SelectedGroups);
                /* Inst profile list has only one item in this case. Since it is assigned 
                 * from Overview VM there is no need to update it here 
                 * as we are using OnePossibleInstProfile or possibleInstProfiles of OverviewViewModel
                */
                SearchedOriginalPossibleInstProfiles = PossibleInstProfiles;
                SearchedOriginalPossibleCategories = PossibleCategories;
                SearchedOriginalPossibleFilters = PossibleFilters;
                return;
            }

            // The search text is lowercased once, and each item text is lowercased too, so
            // matching ignores case. For example, "Math" matches "mathematics".
            searchText = searchText.ToLower();
            // Groups are searched on the server, not among MyGroupsSource, so groups outside the
            // user's own list can appear.
            var searchedGroups = await FindGroup(searchText);
            SearchedOriginalPossibleGroups = _domainService.GetFilteringGroupsWithSelectedGroupsAtTop(searchedGroups, SelectedGroups);

            // The selected item is excluded here and appended below. It stays listed even when it
            // doesn't match, and it never appears twice.
            SearchedOriginalPossibleInstProfiles = PossibleInstProfiles
                .Where(x => x.Text.ToLower().Contains(searchText) && !x.IsSelected)
                .ToList();

            var selectedInstProfile = PossibleInstProfiles.FirstOrDefault(x => x.IsSelected);
            if (selectedInstProfile != null)
            {
                // The selected profile is added at the end of the list, after the matches.
                SearchedOriginalPossibleInstProfiles.Add(selectedInstProfile);
            }

            SearchedOriginalPossibleCategories = PossibleCategories
                .Where(x => x.Text.ToLower().Contains(searchText) && !x.IsSelected)
                .ToList();

            var selectedCategory = PossibleCategories.FirstOrDefault(x => x.IsSelected);
            if (selectedCategory != null)
            {
                SearchedOriginalPossibleCategories.Add(selectedCategory);
            }

            SearchedOriginalPossibleFilters = PossibleFilters
                .Where(x => x.Text.ToLower().Contains(searchText) && !x.IsSelected)
                .ToList();

            var selectedFilterItem = PossibleFilters.FirstOrDefault(x => x.IsSelected);
            if (selectedFilterItem is not null)
            {
                SearchedOriginalPossibleFilters.Add(selectedFilterItem);
            }
        }

        private async Task<List<DocumentFilterRegardingGroup>> FindGroup(string text)
        {
            var selectedInstCodeList = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode).ToArray();
            List<DocumentFilterRegardingGroup> result = new List<DocumentFilterRegardingGroup>();
            //Get autofilled group from service based on searchText
            var searchedGroups = await RecipientViewModel.GetAutoCompleteGroupDatas(
                new SearchRecipientParameters(text, true)
                {
                    FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Secure_Document,
                    DocTypes = SearchRecipientParameters.SearchRecipientDocTypeEnum.Group,
                    InstitutionCodes = selectedInstCodeList,
                    ScopeEmployeesToInstitution = false,
                    PortalRoles = SearchRecipientParameters.SearchRecipientPortalRoleEnum.All
                }, CancellationToken.None);
            // Every result's Data is cast to GroupRecipientViewModel. Any other item type makes
            // the cast throw.
            var searchedGroupList = searchedGroups.SelectMany(x => x.Data.Cast<GroupRecipientViewModel>()).ToList();
            if (searchedGroupList.Any())
            {
                // Server results from institutions that aren't selected are dropped. When the
                // server returns nothing, the result is an empty list.
                result = searchedGroupList
                    .Where(grp => selectedInstCodeList.Contains(grp.InstitutionCode))
                    .Select(x => new DocumentFilterRegardingGroup(x)).ToList();
            }
            return result.ToList();
        }

        /// <summary>
        /// Toggles the tapped item and returns its position in the searched lists, so the UI can
        /// refresh that row. Returns null for an item of an unknown type.
        /// </summary>
        public IndexPath ChooseItem(ISelection selectedItem)
        {
            if (selectedItem is DocumentFilter selectedFilter)
            {
                ChangeFilterStateInner(selectedFilter, PossibleFilters.OfType<ISelection>().ToList());
                // IndexOf gives -1 when the item isn't in the searched list.
                return new IndexPath(FILTER_SECTION_INDEX, SearchedOriginalPossibleFilters.IndexOf(selectedFilter));
            }

            if (selectedItem is DocumentFilterRegardingGroup selectedGroup)
            {
                return ChangeFilterStateInnerForGroup(selectedGroup);
            }

            if (selectedItem is DocumentFilterRegardingProfile selectedInstProfile)
            {
                ChangeFilterStateInner(selectedInstProfile, PossibleInstProfiles.OfType<ISelection>().ToList());
                return new IndexPath(INSTITUTION_PROFILE_SECTION_INDEX, SearchedOriginalPossibleInstProfiles.IndexOf(selectedInstProfile));
            }

            if (selectedItem is DocumentFilterCategory selectedCategory)
            {
                ChangeFilterStateInner(selectedCategory, PossibleCategories.OfType<ISelection>().ToList());
                return new IndexPath(CATEGORY_SECTION_INDEX, SearchedOriginalPossibleCategories.IndexOf(selectedCategory));
            }

            return null;
        }

        /// <summary>
        /// Each section keeps at most one selected item. The tapped item is toggled and any other
        /// selected item is cleared. For example, with A selected, tapping B selects B and clears
        /// A, and tapping B again leaves nothing selected. Returns the new state of the tapped
        /// item.
        /// </summary>
        private bool ChangeFilterStateInner(ISelection selection, List<ISelection> list)
        {
            // The previous selection is found before the toggle, so the tapped item itself is
            // never picked as the one to clear.
            var itemToUnselect = list.FirstOrDefault(x => !Equals(selection, x) && x.IsSelected);
            selection.IsSelected = !selection.IsSelected;
            if (itemToUnselect != null)
            {
                itemToUnselect.IsSelected = false;
            }

            return selection.IsSelected;
        }

        private IndexPath ChangeFilterStateInnerForGroup(DocumentFilterRegardingGroup selection)
        {
            // The instance in MyGroupsSource holds the lasting state. Groups found only through
            // the server search fall back to the tapped instance.
            var originalGroupFromOverview = MyGroupsSource.FirstOrDefault(x => x.Id == selection.Id) ?? selection;
            originalGroupFromOverview.IsSelected = !originalGroupFromOverview.IsSelected;

            // First throws if the group isn't in the searched list. The searched item's state is
            // copied from the source item, so both instances stay in step.
            var matchingGroup = SearchedOriginalPossibleGroups.First(x => x.Id == selection.Id);
            matchingGroup.IsSelected = originalGroupFromOverview.IsSelected;

            UpdateSelectedGroups(matchingGroup);

            return new IndexPath(GROUP_SECTION_INDEX, SearchedOriginalPossibleGroups.IndexOf(matchingGroup));
        }

        private void UpdateSelectedGroups(DocumentFilterRegardingGroup selectedGroup)
        {
            // Groups can be selected together, unlike the other sections. Add doesn't check for
            // duplicates, while removal matches on Id and removes only the first match.
            if (selectedGroup.IsSelected)
            {
                SelectedGroups.Add(selectedGroup);
            }
            else
            {
                var indexOfGroupToRemove = SelectedGroups.FindIndex(group => group.Id == selectedGroup.Id);
                if (indexOfGroupToRemove != -1) SelectedGroups.RemoveAt(indexOfGroupToRemove);
            }
        }

        public static string FilterLabelText => "ADVANCED_SEARCH_FILTER".Translate();
        public static string GroupLabelText => "DOCUMENTS_SHARED_OVERVIEW_TABLE_GROUP".Translate();
        public static string ChildLabelText => "SEARCH_FILTER_CHILDREN_LABEL".Translate();
        public static string SearchPlaceholderText => "DOCUMENT_OVERVIEW_SEARCH_TEXT_PLACEHOLDER".Translate();
        public static string CategoryLabelText => "DOCUMENTS_NEW_LABEL_CATEGORY".Translate();
    }
}
