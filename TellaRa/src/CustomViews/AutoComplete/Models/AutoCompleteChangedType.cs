namespace TellaRa.CustomViews.AutoComplete.Models
{
    /// <summary>
    /// The kind of change made to the selected items of an autocomplete list.
    /// </summary>
    public enum AutoCompleteChangedType
    {
        Insert,
        Remove,
        Reset
    }
}
