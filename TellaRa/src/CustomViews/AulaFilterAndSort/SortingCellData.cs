using TellaRa.Enums;

namespace TellaRa.CustomViews.AulaFilterAndSort
{
    /// <summary>
    /// One option of a sort or filter list with the label it shows.
    /// </summary>
    public class SortingCellData
    {
        public FilterAndSortType SortType { get; set; }

        public string Text { get; set; }

        public SortOrderEnum SortOrder { get; set; }

        public bool IsSelected { get; set; }
    }
}
