/*
 * Drives the contact list page. It loads every page of contacts for the chosen group and profile
 * filter, sorts the contacts by name with the Danish comparer when name sorting is chosen, and
 * serves section and row lookups for a list with an alphabet index. Letter sections are used only
 * with name sorting and more than ten contacts. Otherwise there is one section once data is
 * loaded, or none before. Loading needs a chosen item in ContactListFilterByGroupViewModel;
 * without one the list stays empty.
 */
using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Extensions;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.ProfileModels.Contact;
using TellaRa.Utils;
using TellaRa.ViewModels.MasterData;
using TellaRa.ServiceManagers;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListPageViewModel
    {
        public static string GROUP_CHOOSING_BUTTON_TEXT => "CONTACT_LIST_CHOOSE_GROUP_BUTTON".Translate();
        public static string FILTER_AND_SORT_BUTTON_TEXT => "CONTACT_LIST_SORT_BUTTON".Translate();
        public static string ACCCESS_GROUP_CHOOSE_BUTTON_TEXT => "ACCESS_CHOOSE_GROUP".Translate();
        public static string CONTACT_LIST_PAGE_TITLE => "CONTACT_LIST_PAGE_TITLE".Translate().ToUpper();

        public List<ContactListSimpleItemViewModel> ContactListData { get; private set; } = new List<ContactListSimpleItemViewModel>();

        public string NoContactInContactListText
        {
            get
            {
                return string.Format("CONTACT_LIST_NO_CONTACT".Translate(), ContactListSortingAndFilterProfilesTypeViewModel.ChoosingProfileType.TextForNoContact);
            }
        }
        public ContactListSortingAndFilterProfilesTypeViewModel ContactListSortingAndFilterProfilesTypeViewModel { get; set; } = new ContactListSortingAndFilterProfilesTypeViewModel();
        public ContactListFilterByGroupViewModel ContactListFilterByGroupViewModel { get; set; } = new ContactListFilterByGroupViewModel();

        public bool ShowChooseAGroupWarning => ContactListFilterByGroupViewModel.ChoosingItem != null;

        public bool ShouldShowAlphabeltShortcuts
        {
            
            // For example, 11 contacts sorted by name give letter sections, while 10 give a single
            // flat section.
            get { return ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType.Value ==
                            GetProfileContactSortOrderFieldEnum.Name && ContactListData.Count > 10;
                
            }
        }

        public char[] AlphabletShortcutsFromData
        {
            get
            {
                // Each contact contributes the first character of its Text, and duplicates are
                // removed. The letters are ordered in the same direction as the chosen sort, so
                // the index matches the list.
                var chars = (ContactListData ?? new List<ContactListSimpleItemViewModel>())
                    .Select(x => x.Text[0].ToString()).Distinct();

                chars = ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType.SortOrder ==
                        SortOrderEnum.Descending
                    ? chars.OrderByDescending(name => name, StringUtils.DanishStringComparer)
                    : chars.OrderBy(name => name, StringUtils.DanishStringComparer);

                return chars.Select(name => name.ToCharArray()[0]).ToArray();
            }
        }

        /// <summary>
        /// Entry i of this array is the letter for section i; only letters that start at least one
        /// contact's Text are kept.
        /// </summary>
        public string[] FilteredIndexes => AlphabletShortcutsFromData
            .Select(x => x.ToString())
            .Where(sc => ContactListData.Any(cld => cld.Text.StartsWith(sc))).ToArray();

        public int NumberOfSections
        {
            get
            {
                if (this.ShouldShowAlphabeltShortcuts)
                {
                    return FilteredIndexes.Length;
                }

                return IsDataLoaded ? 1 : 0;
            }
        }

        /// <summary>
        /// FilteredIndexes is recomputed on each call, so the section number must index that array
        /// as it stands now.
        /// </summary>
        public List<ContactListSimpleItemViewModel> GetListOfContactsForSectionInIndexPath(int section)
        {
            var filteredIndexes = this.FilteredIndexes;
            return ContactListData.FindAll(contact => contact.Text.StartsWith(filteredIndexes[section])).ToList();
        }

        public ContactListSimpleItemViewModel GetCorrectModelDependingOnSelectedFilter(int section, int row)
        {
            // Without letter sections the section argument is ignored and the row indexes the
            // whole list.
            if (!this.ShouldShowAlphabeltShortcuts)
            {
                return ContactListData[row];
            }

            var contactListForSection = GetListOfContactsForSectionInIndexPath(section);
            return contactListForSection?[row];
        }

        public async Task<MasterDataViewModel> GetMasterDataViewModel(ContactListSimpleItemViewModel item)
        {
            var model = new MasterDataViewModel();
            // Returns the model only when the master data load reports success, otherwise null.
            return await model.GetProfileMasterDataWithId(new List<long>(1) {item.InstitutionProfile.InstitutionProfileId}) ? model : null;
        }

        public int GetPositionOfFirstCharacter(string character)
        {
            // Returns -1 when no contact's Text starts with the given character; only first
            // characters are compared.
            return ContactListData.FindIndex(x => x.Text[0] == character[0]);
        }
        
        public bool IsDataLoaded { get; private set; }
        public async Task LoadContactListData()
        {
            // The list is replaced before any fetch, so readers during the awaits see it empty.
            // IsDataLoaded is never set back to false here, so it stays true through later loads.
            ContactListData = new List<ContactListSimpleItemViewModel>();
            var startPage = 1;
            if (ContactListFilterByGroupViewModel.ChoosingItem == null)
            {
                IsDataLoaded = true;
                return;
            }
            var partialContactListData = new List<ContactListSimpleItemViewModel>();
            // Pages start at 1. The loop stops on an empty page or once startPage reaches 50:
            // after page 49 is fetched the counter becomes 50 and the loop ends, so at most 49
            // pages are requested.
            while(true)
            {
                var request = GetProfileContactListRequestModel(startPage);
                startPage++;
                ContactListSimpleItemViewModel[] response;
                // -1 is the id of the contact-parents entry built by the group view model.
                if (request.GroupId == -1)
                {
                    var contactListForContactParentRequestModel = new GetProfileContactListForContactParentRequestModel(request);
                    response = await ProfileServiceManager.Instance.GetContactListForContactParent(contactListForContactParentRequestModel);
                }
                else
                {
                    response = await ProfileServiceManager.Instance.GetContactList(request);
                }
                partialContactListData.AddRange(response);
                var shouldBreak = !response.Any() || startPage >= 50;
                if(shouldBreak) break;
            }

            // Sort field and order are also sent to the server, but name sorting is redone locally
            // with the Danish comparer over all pages together.
            if (ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType.Value ==
                GetProfileContactSortOrderFieldEnum.Name)
            {
                partialContactListData =
                    ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType
                        .SortOrder == SortOrderEnum.Descending
                        ? partialContactListData
                            .OrderByDescending(name => name.Text, StringUtils.DanishStringComparer).ToList()
                        : partialContactListData.OrderBy(name => name.Text, StringUtils.DanishStringComparer)
                            .ToList();
            }

            ContactListData.AddRange(partialContactListData);
            IsDataLoaded = true;
        }

        GetProfileContactListRequestModel GetProfileContactListRequestModel(int page)
        {
            var requestModel = new GetProfileContactListRequestModel
            {
                Filter = ContactListSortingAndFilterProfilesTypeViewModel.ChoosingProfileType.FilteringProfile,
                Field = ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType.Value,
                Order = ContactListSortingAndFilterProfilesTypeViewModel.ChosenSortType.SortOrder,
                Page = page
            };

            if (ContactListFilterByGroupViewModel.ChoosingItem != null)
            {
                // The chosen entry adds its own criteria to the request; the model is passed by
                // ref, so it may replace the instance.
                ContactListFilterByGroupViewModel.ChoosingItem.ProcessProfileContactListRequestModel(ref requestModel);
            }

            return requestModel;
        }
    }
}
