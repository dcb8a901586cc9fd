namespace TellaRa.Droid.CustomViews.MoreOptions
{
    /// <summary>
    /// Handler of a dropdown shown over a grey overlay. The app only declares a field of this type
    /// (ViewPostActivity) and calls none of its members, so it has none.
    /// </summary>
    public class DropdownOverlayHandler
    {
    }
}
