namespace TellaRa.Enums.App
{
    /// <summary>
    /// What a long press on a bottom bar item offers. The main page offers the option as
    /// EditShortcuts and the bottom bar handles it as OPEN_MENU (opening the shortcut editor), so
    /// both names stand for the one option.
    /// </summary>
    public enum BottomBarLongPressOption
    {
        EditShortcuts,
        OPEN_MENU = EditShortcuts
    }
}
