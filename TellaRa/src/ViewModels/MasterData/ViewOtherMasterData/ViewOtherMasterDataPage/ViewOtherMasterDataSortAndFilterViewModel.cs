/*
 * Holds the sort and filter choices for the answer list. Each option carries its own IsSelected
 * flag, and ChosenSortType and ChoosingProfileType return the first selected one. The constructor
 * builds the sort options and the filter profiles, adds Employee only behind a permission and
 * leader check, and selects all children. ChangeFiltering moves the selection and rebuilds
 * FilterProfileTypeSource, which hides Boy and Girl once a non-child filter is chosen.
 */
using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.MasterData;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.ContactList;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage
{
    public class ViewOtherMasterDataSortAndFilterViewModel
    {
        public ViewOtherMasterDataSortAndFilterViewModel()
        {
            // Answers starts selected in descending order, so ChosenSortType already has a value
            // before the user picks anything.
            PossibleSortTypes = new List<ViewOtherMasterDataSortType>
            {
                new ViewOtherMasterDataSortType(GetPersonalReferenceDataOrderFieldEnum.Answers)
                {
                    IsSelected = true,
                    SortOrder = SortOrderEnum.Descending
                },
                new ViewOtherMasterDataSortType(GetPersonalReferenceDataOrderFieldEnum.DisplayName),
            };

            ContactListFilterUserType allChildren = new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.AllChildren);

            OriginalFilterProfileTypeSource = new List<ContactListFilterUserType>
            {
                allChildren,
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Boy),
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Girl),
                new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Guardian)
            };

            if (PermissionUtils.HasRightsOn(PermissionEnum.VIEW_EMPLOYEES_ADDITIONAL_DATA, true) && ProfileManager.Instance.IsLeader)
            {
                OriginalFilterProfileTypeSource.Add(new ContactListFilterUserType(ContactListFilteringProfileTypeEnum.Employee));
            }

            // This call must come after the list is filled. It selects all children and fills
            // FilterProfileTypeSource, which is null until ChangeFiltering first runs.
            ChangeFiltering(allChildren);
        }

        public List<ViewOtherMasterDataSortType> PossibleSortTypes { get; set; }

        public ViewOtherMasterDataSortType ChosenSortType => PossibleSortTypes.FirstOrDefault(x => x.IsSelected);

        public List<ContactListFilterUserType> OriginalFilterProfileTypeSource { get; set; }

        public List<ContactListFilterUserType> FilterProfileTypeSource { get; set; }

        public ContactListFilterUserType ChoosingProfileType => OriginalFilterProfileTypeSource?.FirstOrDefault(x => x.IsSelected);

        public void ChangeSorting(ContactListSortType sort)
        {
            // Every flag is cleared first so that only one entry stays selected, because
            // ChosenSortType takes the first selected entry.
            foreach (var possibleSortType in PossibleSortTypes)
            {
                possibleSortType.IsSelected = false;
            }

            sort.IsSelected = true;
        }

        public void ChangeFiltering(ContactListFilterUserType filterUserType)
        {
            // filterUserType must be an item of OriginalFilterProfileTypeSource, because
            // ChoosingProfileType reads the selection back from that list.
            foreach (var possibleFilterUserTypes in OriginalFilterProfileTypeSource)
            {
                possibleFilterUserTypes.IsSelected = false;
            }

            filterUserType.IsSelected = true;

            FilterProfileTypeSource = GetPossibleFilterUserTypes();
        }

        List<ContactListFilterUserType> GetPossibleFilterUserTypes()
        {
            var newValue = ChoosingProfileType;

            // With a child filter selected, the whole list is copied. Otherwise Boy and Girl are
            // dropped, so choosing Guardian leaves All children, Guardian and, if it was added,
            // Employee.
            if (newValue.FilteringProfile is ContactListFilteringProfileTypeEnum.AllChildren or ContactListFilteringProfileTypeEnum.Boy or ContactListFilteringProfileTypeEnum.Girl)
            {
                return OriginalFilterProfileTypeSource.ToList();
            }

            return OriginalFilterProfileTypeSource.Where(fp => fp.FilteringProfile != ContactListFilteringProfileTypeEnum.Boy && fp.FilteringProfile != ContactListFilteringProfileTypeEnum.Girl).ToList();
        }
    }
}
