/*
 * Holds the sort and profile-type filter choices for the contact list. The Original lists are
 * built once. The visible lists are new lists over the same instances, so an IsSelected flag set
 * through either is seen by both. Changing the filter rebuilds the visible filter list and
 * recomputes which sort options are offered. The selected item is whichever entry has IsSelected
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Services.Singleton;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.Enums.Profile;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListSortingAndFilterProfilesTypeViewModel
    {
        public static string FilterButtonText => "MESSAGE_TOOLBAR_FILTER_DIVIDER".Translate();

        public ContactListSortingAndFilterProfilesTypeViewModel()
        {
            var sortingName = new ContactListSortType(GetProfileContactSortOrderFieldEnum.Name);
            var sortingBirthday = new ContactListSortType(GetProfileContactSortOrderFieldEnum.Birthday);
            OriginalPossibleSortTypes = new List<ContactListSortType>()
            {
                sortingName,
                sortingBirthday
            };

            var filterAndShowAllChildren = new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.AllChildren);
            OriginalFilterProfileTypeSource = new List<ContactListFilterUserType>()
            {
                filterAndShowAllChildren,
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Boy),
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Girl),
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Employee),
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Guardian)
            };
            
            // ChangeFiltering must come first, because it fills PossibleSortTypes, which
            // ChangeSorting iterates.
            ChangeFiltering(filterAndShowAllChildren);
            ChangeSorting(sortingName);
        }

        public void ResetFilter()
        {
            // default is filter is all children that parent have  
            var filter = OriginalFilterProfileTypeSource.FirstOrDefault(x => x.FilteringProfile == ContactListFilteringProfileTypeEnum.AllChildren);
            ChangeFiltering(filter);
        }

        /// <summary>
        /// Narrows the visible filter list to the Guardian entry alone and selects it. Other
        /// entries' IsSelected flags are left as they were. ChoosingProfileType then returns the
        /// Guardian entry, since it is the only one in the list.
        /// </summary>
        public void SetFilteringToOnlyGuardian()
        {
            var filter = OriginalFilterProfileTypeSource.FirstOrDefault(x =>
                x.FilteringProfile == ContactListFilteringProfileTypeEnum.Guardian);
            FilterProfileTypeSource = new List<ContactListFilterUserType> { filter };
            filter.IsSelected = true;
            UpdateSortTypeByFiltering(filter);
        }
        
        public List<ContactListSortType> OriginalPossibleSortTypes { get; set; }
        public List<ContactListSortType> PossibleSortTypes { get; set; }
        /// <summary>
        /// Null when no offered sort option is selected.
        /// </summary>
        public ContactListSortType ChosenSortType => PossibleSortTypes.FirstOrDefault(x => x.IsSelected);
        
        public List<ContactListFilterUserType> OriginalFilterProfileTypeSource { get; set; }
        public List<ContactListFilterUserType> FilterProfileTypeSource { get; set; }
        public ContactListFilterUserType ChoosingProfileType => FilterProfileTypeSource?.FirstOrDefault(x => x.IsSelected);

        /// <summary>
        /// Change chosen item by parents. 
        /// </summary>
        public void ChangeSorting(ContactListSortType sort)
        {
            foreach (var possibleSortType in PossibleSortTypes)
            {
                possibleSortType.IsSelected = false;
            }

            sort.IsSelected = true;
        }

        /// <summary>
        /// Change chosen item by dialog. 
        /// </summary>
        public void ChangeFiltering(ContactListFilterUserType filterUserType)
        {
            // Clearing the originals also clears the visible copies, because both lists hold the
            // same instances.
            foreach (var originalItem in OriginalFilterProfileTypeSource)
            {
                originalItem.IsSelected = false;
            }

            FilterProfileTypeSource = GetPossibleFilterUserTypes();
            filterUserType.IsSelected = true;
            UpdateSortTypeByFiltering(filterUserType);
        }

        /// <summary>
        /// Returns a new list, so later narrowing of FilterProfileTypeSource does not change the
        /// original list.
        /// </summary>
        List<ContactListFilterUserType> GetPossibleFilterUserTypes()
        {
            return this.OriginalFilterProfileTypeSource.ToList();
        }

       
        /// <summary>
        /// Update possible sort options. 
        /// </summary>
        public void UpdateSortTypeByFiltering(ContactListFilterUserType filterUserType)
        {
            // For the Employee and Guardian filters, any GuardianRolesThenName option is left out.
            // If none of the remaining options is selected, selection falls back to Name, which
            // requires a Name entry in OriginalPossibleSortTypes. Every other filter offers all
            // the original options.
            switch (filterUserType.FilteringProfile)
            {
                case ContactListFilteringProfileTypeEnum.Employee:
                case ContactListFilteringProfileTypeEnum.Guardian:
                    PossibleSortTypes =
                        OriginalPossibleSortTypes
                            .Where(x => x.Value != GetProfileContactSortOrderFieldEnum.GuardianRolesThenName)
                            .ToList();
                    if (ChosenSortType == null)
                    {
                        OriginalPossibleSortTypes.ForEach(x => x.IsSelected = false);
                        OriginalPossibleSortTypes.First(x => x.Value == GetProfileContactSortOrderFieldEnum.Name)
                            .IsSelected = true;
                    }

                    break;
                default:
                    PossibleSortTypes = OriginalPossibleSortTypes.ToList();
                    break;
            }
        }
        
        /// <summary>
        /// Filtering by user type is hidden for child profiles.
        /// </summary>
        public bool ShouldShowFilteringOnUserType => !ProfileManager.Instance.IsChild();
    }
}
