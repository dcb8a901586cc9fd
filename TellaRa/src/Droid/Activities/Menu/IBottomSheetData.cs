namespace TellaRa.Droid.Activities.Menu
{
    /// <summary>
    /// An entry a bottom sheet lists, shown by its title. It lives in the core because the main
    /// page's bottom bar data implements it.
    /// </summary>
    public interface IBottomSheetData
    {
        string ItemTitle { get; }
    }
}
