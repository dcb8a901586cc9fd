/*
 * Selectable text item with an accessibility text.
 */
using TellaRa.Interfaces;

namespace TellaRa.ViewModels;

public interface ISelection : IControlWithText
{
    bool IsSelected { get; set; }

    string AccessibilityText { get; }
}
