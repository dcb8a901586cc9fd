/*
 * A sortable option whose accessibility text appends an ascending or descending marker to Text
 * only while it is selected with one of those orders; in every other case it is Text alone.
 */
using TellaRa.Interfaces;
using TellaRa.Locales;
namespace TellaRa.ViewModels;

public class SortControl : ISort
{
    public virtual bool IsSelected { get; set; }
    public virtual string Text { get; set; }
    public virtual string AccessibilityText { get
        {
            if (IsSelected)
            {
                if (SortOrder == TellaRa.Enums.SortOrderEnum.Ascending)
                {
                    return Text + AccessibilityGenericTexts.ACCESS_SORTED_ASCENDING;
                }
                else if (SortOrder == TellaRa.Enums.SortOrderEnum.Descending)
                {
                    return Text + AccessibilityGenericTexts.ACCESS_SORTED_DESCENDING;
                }
            }
            return Text;
        }
    }

    public virtual TellaRa.Enums.SortOrderEnum SortOrder { get; set; }
}
