namespace TellaRa.Enums.App
{
    /// <summary>
    /// Choices offered on a long press on the bottom bar.
    /// </summary>
    public enum BottomBarLongPressOption
    {
        OPEN_MENU,
        EditShortcuts
    }
}
