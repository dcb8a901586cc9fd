namespace TellaRa.Enums
{
    /// <summary>
    /// The filter and sort choices of the message, gallery and media lists; FilterTypeHelpers maps
    /// them to the server's codes and labels.
    /// </summary>
    public enum FilterAndSortType
    {
        FilterAll,
        FilterUnread,
        FilterMarked,
        FilterDraft,
        FilterMyAlbums,
        FilterMyMedia,
        SortDate,
        SortSubject,
        SortCreatedDate,
        SortMediaCreatedDate,
        SortMediaCreatedAt,
        SortAlbumName
    }
}
