/*
 * Combines selection and text with a settable sort order for sort options.
 */
using TellaRa.ViewModels;

namespace TellaRa.Interfaces;

public interface ISort : ISelection, IControlWithText
{
    TellaRa.Enums.SortOrderEnum SortOrder { get; set; }
}
