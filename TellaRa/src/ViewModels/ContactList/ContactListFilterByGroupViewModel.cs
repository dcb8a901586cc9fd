/*
 * Builds the list of groups a user can pick to filter the contact list, and tracks which entry is
 * chosen. LoadPossibleGroupSources fetches the groups for the current profile context. With no
 * search text it adds a section header per result, then an optional contact-parents entry with id
 * -1, then that result's groups ordered by name. With search text, and if the profile may view all
 * contact information, it appends remote group search hits grouped by institution instead. After
 * each load the chosen item is reset to a default or fallback entry, and PossibleGroupsSource is
 * cleared and refilled as the same list instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Enums.Profile;
using TellaRa.Extensions;
using TellaRa.Models.Groups;
using TellaRa.Models.Groups.GetGroupByProfileContext;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.Search.RequestModels;
using static TellaRa.Models.Search.RequestModels.SearchRecipientParameters;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListFilterByGroupViewModel
    {
        public static string SEARCH_BAR_PLACE_HOLDER_TEXT => "MESSAGE_SEARCH_PLACEHOLDER".Translate();

        public static string CONTACT_LIST_GROUP_CONTACT_PARENTS => "CONTACT_LIST_GROUP_CONTACT_PARENTS".Translate();

        /// <summary>
        /// Refilled in place at the end of each load rather than replaced, so holders of this
        /// reference see the new entries.
        /// </summary>
        public List<IContactListFilterGroupItem> PossibleGroupsSource { get; set; } = new List<IContactListFilterGroupItem>();

        /// <summary>
        /// May be null when nothing could be chosen; the page view model then skips loading
        /// contacts.
        /// </summary>
        public ContactListFilteringSelectableItem ChoosingItem { get; set; }

        SearchServiceManager _searchServiceManager;

        public ContactListFilterByGroupViewModel()
        {
            _searchServiceManager = new SearchServiceManager();
        }
        
        /// <summary>
        /// All three fields are rebuilt on every load. _filteringSelectableList gets only locally
        /// built group and contact-parent entries, never headers or remote search hits, and it
        /// drives default and fallback selection.
        /// </summary>
        private GroupByContextResultModel[] _apiData;
        private List<ContactListFilteringGroupSelectableItem> _filteringSelectableList;
        private List<IContactListFilterGroupItem> _filteringList;

        /// <summary>
        /// Remote search requests one more hit than this cap, so a result count above 200 shows
        /// there were more matches.
        /// </summary>
        const int NUMBER_OF_FETCHING_GROUPS = 200;

        public async Task LoadPossibleGroupSources(string text = null, bool filterChanged = false)
        {
            var groupService = new GroupServiceManager();
            // Snapshot taken before the await, so the later default-selection check uses the
            // choice as it stood when the load started.
            var currentChoosenItem = ChoosingItem;
            _apiData = await groupService.GetGroupByProfileContext(CreateRequestModel());
            _filteringList = new List<IContactListFilterGroupItem>();
            _filteringSelectableList = new List<ContactListFilteringGroupSelectableItem>();
            
            if (string.IsNullOrEmpty(text))
            {
                // As this branch runs only with empty text, IsValidGroupForFiltering passes every
                // group. So a result is kept when its Groups list is non-empty, or when it is
                // empty but qualifies for contact parents. Results with a null Groups list are
                // always dropped.
                var filteredApiData = _apiData.Where(x => x.Groups != null && (x.Groups.Any(g => IsValidGroupForFiltering(text, g, currentChoosenItem)) || IsContactParent(x)));

                foreach (var groupFilter in filteredApiData)
                {
                    // Employees get the same fixed translated header for every result, so several
                    // results give several identical headers.
                    var filterTitle = ProfileManager.Instance.IsEmployee()
                        ? "GROUP_MY_GROUPS_LABEL".Translate()
                        : groupFilter.DisplayName;
                    _filteringList.Add(new ContactListFilteringGroupSectionHolderItem(filterTitle, 1));
                    // The contact-parents entry goes directly under the header, ahead of the
                    // name-ordered groups.
                    if (IsContactParent(groupFilter))
                    {
                        AddContactParent();
                    }

                    var orderedByNameGroups = groupFilter.Groups.OrderBy(x => x.Name).Where(g => IsValidGroupForFiltering(text, g, currentChoosenItem));

                    foreach (var group in orderedByNameGroups)
                    {
                        AddGroup(group);
                    }
                }
            }

            
            // AppendSearchResultFromRemote returns at once for blank text, so remote hits appear
            // only when text is given. In that case the local block above was skipped, and the
            // list holds only remote entries.
            if (AllowToSearchForInstitution)
            {
                await AppendSearchResultFromRemote(_filteringList, text);
            }

            // For example, the first load with nothing chosen picks a default. A later load with
            // filterChanged false keeps the earlier choice, subject to the check below.
            if (_filteringList.Any() && (currentChoosenItem == null || filterChanged))
            {
                SetDefaultChoosingItem();
            }

            // Runs after default selection. If the chosen item is not among the local selectable
            // entries and at least one exists, the first entry replaces it. When only remote hits
            // were loaded, the selectable list is empty, so the current choice is left unchanged.
            SetSelectedGroupIfNoLongerInList();
            PossibleGroupsSource.Clear();
            PossibleGroupsSource.AddRange(_filteringList);
        }

        /// <summary>
        /// Adding to both lists makes the group both displayed and eligible as default or fallback
        /// choice.
        /// </summary>
        private void AddGroup(GroupByContextDto group)
        {
            var item = new ContactListFilteringGroupSelectableItem(
                new GroupRecipientViewModel(group.Id, group.Name, null, null), 1);
            
            _filteringList.Add(item);
            _filteringSelectableList.Add(item);
        }
        
        private void SetDefaultChoosingItem()
        {
            
            // Takes the first group flagged ShowAsDefault across all results; if that group was not
            // added to the selectable list, the first selectable entry is used instead.
            var firstDefaultGroup = _apiData.SelectMany(x => x.Groups ?? Enumerable.Empty<GroupByContextDto>()).FirstOrDefault(gr => gr.ShowAsDefault);

            if (firstDefaultGroup == null)
            {
               // Yields null if the list holds only remote search items, since those are never added to
               // _filteringSelectableList.
               ChoosingItem = _filteringSelectableList.FirstOrDefault();
            }
            else
            {
                // Matching compares the entry's GroupId with the API group's Id.
                var defaultItem = _filteringSelectableList.FirstOrDefault(x => x.GroupModel.GroupId == firstDefaultGroup.Id)
                    ?? _filteringSelectableList.FirstOrDefault();
                ChoosingItem = defaultItem;
            }
        }

        void AddContactParent()
        {
            // Id -1 marks this entry; the page view model routes requests whose GroupId is -1 to
            // the contact-parent service.
            var item = new ContactListFilteringGroupSelectableItem(new GroupRecipientViewModel(-1, CONTACT_LIST_GROUP_CONTACT_PARENTS, null, null), 1);
            _filteringList.Add(item);
            _filteringSelectableList.Add(item);
        }

        /// <summary>
        /// Guardians send the selected children's institution profile ids, and every other profile
        /// sends the selected institution codes. The array not used stays null.
        /// </summary>
        private static GroupByContextRequestModel CreateRequestModel()
        {
            long[] childInstitutionProfileIds = null;
            string[] institutionCodes = null;

            if (ProfileManager.Instance.IsGuardian())
            {
                childInstitutionProfileIds = ProfileManager.Instance.SelectedChildren
                    .Select(arg => arg.InstProfileId).ToArray();
            }
            else
            {
                institutionCodes = ProfileManager.Instance.SelectedInstitutions
                    .Select(arg => arg.InstitutionCode).ToArray();
            }

            return new GroupByContextRequestModel
            {
                ChildInstitutionProfileIds = childInstitutionProfileIds,
                InstitutionCodes = institutionCodes
            };
        }

        private static bool IsContactParent(GroupByContextResultModel groupFilterModel)
        {
            // True only when the result belongs to the current profile and that profile holds the
            // right to see contact parents' contact info.
            return groupFilterModel.ProfileId == ProfileManager.Instance.ProfileId && PermissionUtils.HasRightsOn(PermissionEnum.SEE_CONTACT_PARENTS_CONTACT_INFO, true);
        }

        public bool AllowToSearchForInstitution => PermissionUtils.HasRightsOn(PermissionEnum.VIEW_CONTACT_INFORMATION_ALL, true);

        /// <summary>
        /// Adds to the passed list and returns that same list; the caller ignores the return value.
        /// </summary>
        async Task<List<IContactListFilterGroupItem>> AppendSearchResultFromRemote(List<IContactListFilterGroupItem> filteringSelectableList, string text)
        {

            if (string.IsNullOrWhiteSpace(text))
            {
                return filteringSelectableList;
            }

            var searchInstitutionCodes = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode)
                .ToArray();
            var searchResult = await _searchServiceManager.SearchGroups(
                new SearchGroupRequestModel(text, NUMBER_OF_FETCHING_GROUPS + 1, 0, searchInstitutionCodes, SearchRecipientModuleEnum.Contacts), CancellationToken.None);

            if (!searchResult.Any())
            {
                return filteringSelectableList;
            }

            var institutionCodes = ProfileManager.Instance.GetInstCodeForSelectedInstitutionsAndChildren;
            // Hits are grouped by institution code and name, and institutions outside the selected
            // institutions and children are dropped. Sections follow the position of their code in
            // that set; with codes [B, A], B's section comes before A's.
            var dataSource = searchResult
                .GroupBy(x => new { InstCode = x.InstitutionCode, InstName = x.InstitutionName })
                .Where(x => institutionCodes.Contains(x.Key.InstCode))
                .OrderBy(x => institutionCodes.ToList().IndexOf(x.Key.InstCode));
            
            foreach (var group in dataSource.AsEnumerable())
            {
                filteringSelectableList.Add(new ContactListFilteringGroupSectionHolderItem(group.Key.InstName, 1));
                foreach (var item in group)
                {
                    filteringSelectableList.Add(new ContactListFilteringGroupSelectableItem(new GroupRecipientViewModel(item.Id, item.Name, null, null), 1));
                }
            }
            // For example, 201 hits lists all 201 entries and then the notice; exactly 200 hits
            // adds no notice.
            if (searchResult.Count() > NUMBER_OF_FETCHING_GROUPS)
            {
                filteringSelectableList.Add(
                    new ContactListFilteringGroupInfoHolderItem(
                        "CONTACT_LIST_MORE_THAN_200_RESULTS".Translate()));
            }

            return filteringSelectableList;

        }
        
        bool IsValidGroupForFiltering(string text, GroupByContextDto group, ContactListFilteringSelectableItem choosingItem)
        {
            // True when the current choice is not a group entry, when text is empty, or when the
            // group name contains the text. The match uses String.Contains, which is ordinal and
            // case-sensitive.
            return choosingItem is not ContactListFilteringGroupSelectableItem || String.IsNullOrEmpty(text) || group.Name.Contains(text);
        }

        
        public void SetSelectedGroup(ContactListFilteringSelectableItem selectedItem)
        {
            // Only stores the choice; no reload is triggered here.
            ChoosingItem = selectedItem;
        }
        
        void SetSelectedGroupIfNoLongerInList()
        {
            if (!_filteringSelectableList.Contains(ChoosingItem) && _filteringSelectableList.Count > 0)
            {
                ChoosingItem = _filteringSelectableList.First();
            }
        }
    }
}
