/*
 * A selectable item with text whose accessibility text puts the chosen marker before the text
 * while selected, plus a policy string saying whether calendar synchronization is enabled, based
 * on the same flag.
 */
using TellaRa.Interfaces;
using TellaRa.Locales;
using I18NPortable;

namespace TellaRa.ViewModels;

public class SelectionControl : ISelection, IControlWithText
{
    public string GetPolicyAccessibilityString
    {
        get => IsSelected ? "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_ENABLED".Translate() : "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DISABLED".Translate();
    }

    public virtual bool IsSelected { get; set; }

    public virtual string Text { get; set; }

    public virtual string AccessibilityText => IsSelected ? AccessibilityGenericTexts.ACCESS_CHOSEN_POSTFIX + " - " + Text : Text;

    public override string ToString()
    {
        return Text;
    }
}
