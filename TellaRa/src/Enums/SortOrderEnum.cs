namespace TellaRa.Enums
{
    /// <summary>
    /// Direction of a sort; None leaves the order to the server and has no "asc"/"desc" code.
    /// </summary>
    public enum SortOrderEnum
    {
        None,
        Ascending,
        Descending
    }
}
