using TellaRa.Enums;

namespace TellaRa.CustomViews.AulaFilterAndSort
{
    /// <summary>
    /// One row of a filter or sort dropdown: the option, whether it is chosen, and for a sort the
    /// direction; the label comes from the option.
    /// </summary>
    public class FilterAndSortCellViewModel
    {
        public FilterAndSortType FilterAndSortType { get; set; }

        public SortOrderEnum SortOrder { get; set; }

        public bool IsSelected { get; set; }

        public string Text => FilterAndSortType.ToUiString();
    }
}
