/*
 * Provides the edit-shortcuts page's translated texts and two service identifiers, a current one
 * and an older one.
 */
using I18NPortable;

namespace TellaRa.ViewModels.Settings;

public static class EditShortcutsViewModel
{
    public static string ServiceName => "com.calsavik.tellaraprivate.EditShortcuts";
    public static string OldServiceName => "EditShortcuts";
    public static string Title => "APP_SETTINGS_SHORTCUTS_TITLE".Translate().ToUpper();
    public static string Subtitle => "APP_SETTINGS_SHORTCUTS_SUBTITLE".Translate();
    public static string Explanation => "APP_SETTINGS_SHORTCUTS_EXPLANATION".Translate();
    /// <summary>
    /// Place and SheetTitle insert the given slot number into a translated format string, which
    /// needs a {0} placeholder for the number to appear.
    /// </summary>
    public static string Place(int place) => string.Format("APP_SETTINGS_SHORTCUTS_PLACE".Translate(), place);
    public static string SheetTitle(int place) => string.Format("APP_SETTINGS_SHORTCUTS_SHEET_TITLE".Translate(), place);
}
