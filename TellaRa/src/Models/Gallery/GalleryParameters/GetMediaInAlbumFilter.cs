namespace TellaRa.Models.Gallery.GalleryParameters
{
    /// <summary>
    /// Query for one page of an album's media. UserSpecificAlbum asks for the media the user is
    /// tagged in instead of a stored album.
    /// </summary>
    public class GetMediaInAlbumFilter : GalleryViewFilter
    {
        /// <summary>
        /// The size of an album's first page, as the album screens load it.
        /// </summary>
        public const int FirstPageLimit = 12;

        public GetMediaInAlbumFilter(bool isSelectionMode = false, bool withStatistics = true) : base(isSelectionMode)
        {
            WithStatistics = withStatistics;
        }

        /// <summary>
        /// Whether the server adds the album's counts (total media) to the page.
        /// </summary>
        public bool WithStatistics { get; set; }

        /// <summary>
        /// The institution chosen in the album's filter; the same value as SelectedInstitutionCodeForFilter.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SelectedInstitutionCode
        {
            get => SelectedInstitutionCodeForFilter;
            set => SelectedInstitutionCodeForFilter = value;
        }

        /// <summary>
        /// A copy that can take another page (Index, Limit) without changing this filter.
        /// </summary>
        public GetMediaInAlbumFilter Clone() => (GetMediaInAlbumFilter)MemberwiseClone();

        public static GetMediaInAlbumFilter GetFilterForAlbumFirstPage(long? albumId) => new GetMediaInAlbumFilter
        {
            AlbumId = albumId,
            Index = 0,
            Limit = FirstPageLimit
        };
    }
}
