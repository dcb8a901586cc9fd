/*
 * Builds the sort options for the secure document overview: title, and last-updated date, which
 * starts selected in descending order. ChosenSortType and ChosenValue read whichever option is
 * currently flagged as selected. OnSortSelectionChanged gives the default direction for a newly
 * picked sort.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview
{
    /// <summary>
    /// This ViewModel is responsible to manage everything in Overview's UI which has relationship to SecureDocSorting 
    /// Sets the source of possible sort types to the VM.
    /// </summary>
    public class DocumentOverviewSortingViewModel : ISortViewModel
    {
        public DocumentOverviewSortingViewModel()
        {
            List<ISort> possibleSortTypes = new ()
            {
                new DocumentSortType(SecureDocumentSortEnum.Title),
                new DocumentSortType(SecureDocumentSortEnum.UpdatedAtDate)
                {
                    IsSelected = true,
                    SortOrder = SortOrderEnum.Descending
                }
            };
            PossibleSortTypes = possibleSortTypes;
        }

        public List<ISort> PossibleSortTypes { get; set; }

        public ISort ChosenSortType => PossibleSortTypes.FirstOrDefault(x => x.IsSelected);

        /// <summary>
        /// Requires that one option is selected and that it is a DocumentSortType; otherwise
        /// reading Value throws a NullReferenceException.
        /// </summary>
        public SecureDocumentSortEnum ChosenValue => (ChosenSortType as DocumentSortType)!.Value;

        public SortOrderEnum OnSortSelectionChanged(ISort sort)
        {
            // A sort that is not a DocumentSortType gives null here, which never equals
            // UpdatedAtDate, so it falls through to Ascending.
            var postSortType = (sort as DocumentSortType)?.Value;

            if (postSortType == SecureDocumentSortEnum.UpdatedAtDate) return SortOrderEnum.Descending;
            return SortOrderEnum.Ascending;
        }
    }
}
