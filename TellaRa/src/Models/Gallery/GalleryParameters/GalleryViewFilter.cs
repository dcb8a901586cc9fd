/*
 * Builds the query for a gallery listing. Paging, sorting and filter fields are plain settable
 * values. The group id and the institution profile ids are derived on each read from shared
 * singletons. In selection mode the chosen group is ignored, so the filter falls back to profile
 * ids.
 */
using System.Linq;
using TellaRa.Enums;
using TellaRa.Mapper;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.Services.WebUtils;
using TellaRa.Utils;

namespace TellaRa.Models.Gallery.GalleryParameters
{
    public class GalleryViewFilter
    {
        [Newtonsoft.Json.JsonIgnore]
        private readonly bool _isSelectionMode;

        public GalleryViewFilter(bool isSelectionMode = false, bool isAbleToCreateAlbum = true)
        {
            _isSelectionMode = isSelectionMode;
        }

        [Newtonsoft.Json.JsonIgnore]
        public string SelectedInstitutionCodeForFilter { get; set; }

        public long? AlbumId { get; set; }

        public bool? UserSpecificAlbum { get; set; }

        /// <summary>
        /// Outside selection mode this follows whatever group GroupManager currently has chosen. In
        /// selection mode it is always null.
        /// </summary>
        public long? GroupId
        {
            get
            {
                if (!_isSelectionMode)
                {
                    return GroupManager.Instance.ChoosingGroup?.Id;
                }

                return null;
            }
        }

        public long[] FilterInstProfileIds
        {
            get
            {
                // The two scopes are exclusive. With a group id this returns an empty array.
                // Without one it computes the profile ids, so a selection-mode filter always sends
                // profile ids.
                return !GroupId.HasValue ?  CalculateFilterInstitutionProfileIds() : [];
            }
        }

        public int Limit { get; set; } 

        public int Index { get; set; } 

        public string SortOn { get; set; }

        public string OrderDirection { get; set; }

        public string FilterBy { get; set; }

        private long[] CalculateFilterInstitutionProfileIds()
        {
            // With no institution code, all of the user's profile ids are used, with the second
            // flag set to false in selection mode. With a code, only the profile ids tied to that
            // institution are used.
            if (string.IsNullOrEmpty(SelectedInstitutionCodeForFilter))
            {
                return ProfileManager.Instance.GenerateInstProfileIds(true, !_isSelectionMode).ToArray();
            }

            return ProfileManager.Instance.GetRegardingInstitutionProfileIdsByInstitutionCode(SelectedInstitutionCodeForFilter);
        }
    }
}
