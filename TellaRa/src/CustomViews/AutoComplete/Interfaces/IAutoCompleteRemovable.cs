namespace TellaRa.CustomViews.AutoComplete.Interfaces
{
    /// <summary>
    /// An autocomplete item that decides itself whether the user may remove it from the selection.
    /// </summary>
    public interface IAutoCompleteRemovable
    {
        bool Removable { get; }
    }
}
