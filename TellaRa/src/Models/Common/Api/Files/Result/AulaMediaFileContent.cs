/*
 * Media metadata for one item: title, description, comment and permission flags, tags, album,
 * thumbnails, conversion status and the underlying file. The MediaType string is the stored and
 * serialized value. MediaTypeEnum is a JSON-ignored view of it, translated in both directions
 * through MediaTypeEnumHelpers.MediaTypeDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common.Api.Files.Enums;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaMediaFileContent
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool AllowsComments { get; set; }

        public bool CanViewComments { get; set; }

        public AulaFileContent File { get; set; }

        [JsonIgnore]
        public MediaTypeEnum MediaTypeEnum
        {
            get
            {
                // A null MediaType returns Unknown without reaching the dictionary lookup, and a
                // string that is not in the dictionary also returns Unknown.
                if (MediaType == null)
                {
                    return MediaTypeEnum.Unknown;
                }

                if (!MediaTypeEnumHelpers.MediaTypeDictionary.ContainsKey(MediaType))
                {
                    return MediaTypeEnum.Unknown;
                }

                return MediaTypeEnumHelpers.MediaTypeDictionary[MediaType];
            }
            set
            {
                // A value with no dictionary entry leaves MediaType unchanged. If several keys map
                // to the value, the first key enumerated is stored.
                if (!MediaTypeEnumHelpers.MediaTypeDictionary.ContainsValue(value))
                {
                    return;
                }

                MediaType = MediaTypeEnumHelpers.MediaTypeDictionary.First(x => x.Value == value).Key;
            }
        }

        public string MediaType { get; set; }

        public List<AulaFileResultProfileDto> Tags { get; set; }

        public double? DurationNumber { get; set; }

        /// <summary>
        /// Returns an empty string when DurationNumber has no value, otherwise the boxed double.
        /// Serialized JSON therefore carries either "" or a number such as 42.5.
        /// </summary>
        public object Duration
        {
            get
            {
                if (!DurationNumber.HasValue)
                {
                    return string.Empty;
                }

                return DurationNumber;
            }
        }

        public AulaFileAlbumDto Album { get; set; }

        public string ThumbnailUrl { get; set; }

        public string LargeThumbnailUrl { get; set; }

        public string MediumThumbnailUrl { get; set; }

        public string SmallThumbnailUrl { get; set; }

        public string ExtraSmallThumbnailUrl { get; set; }

        public bool HasVideoThumbnail { get; set; }

        public bool CurrentUserCanDelete { get; set; }

        public bool CurrentUserCanEditMetadata { get; set; }

        public bool CurrentUserCanReport { get; set; }

        public bool CurrentUserCanEditTags { get; set; }

        public bool IsUploadingPending { get; set; }

        public ConversionStatusEnum ConversionStatus { get; set; }
    }
}
