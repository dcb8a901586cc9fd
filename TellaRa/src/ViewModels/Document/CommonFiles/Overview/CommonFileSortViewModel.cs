/*
 * Holds the two sort options for the common files list, title and updated time, with title
 * selected at start, and reports the chosen one. Each option sorts ascending and is labelled by
 * its enum's friendly string.
 */
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Enums.File;
using TellaRa.Interfaces;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Document.CommonFiles.Overview
{
    public class CommonFileSortViewModel : ISortViewModel
    {
        public CommonFileSortViewModel()
        {
            var titleSort = new CommonFileSort(CommonFileSortEnum.Title)
            {
                IsSelected = true
            };

            var updatedTimeSort = new CommonFileSort(CommonFileSortEnum.UpdatedTime);

            PossibleSortTypes = new List<ISort>
            {
                titleSort,
                updatedTimeSort
            };
        }
        public List<ISort> PossibleSortTypes { get; set; }
        /// <summary>
        /// Returns the first option with IsSelected set, or null when none is.
        /// </summary>
        public ISort ChosenSortType
        {
            get
            {
                return PossibleSortTypes.FirstOrDefault(x => x.IsSelected);
            }
        }

        public CommonFileSortEnum ChosenValue
        {
            get
            {
                // The cast holds because the constructor fills the list only with CommonFileSort
                // items; any other ISort placed in PossibleSortTypes would fail here.
                return ((CommonFileSort)ChosenSortType).Value;
            }
        }
    }

    public class CommonFileSort : SortControl
    {
        public CommonFileSort(CommonFileSortEnum sortType)
        {
            Value = sortType;
            Text = sortType.ToFriendlyString();
            SortOrder = SortOrderEnum.Ascending;
        }

        public string LongText => Text;

        public CommonFileSortEnum Value { get; set; }
    }
}
