/*
 * Holds one media item's metadata. The type is kept as a raw string for serialization, and a
 * non-serialized enum view maps it through a shared dictionary in both directions.
 */
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Gallery
{
    public class MediaViewModel
    {
        public AulaFileResultProfileDto Creator { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public string Duration { get; set; }

        public AulaFileContent File { get; set; }
        public List<AulaFileResultProfileDto> Tags { get; set; }
        public List<string> SharedWith { get; set; }

        public string MediaType { get; set; }

        [JsonIgnore]
        public MediaTypeEnum MediaTypeEnum
        {
            // A null string, or one with no dictionary entry, reads as Unknown, so a value the app
            // doesn't recognise never throws.
            get
            {
                return MediaType == null ? MediaTypeEnum.Unknown
                    : !MediaTypeEnumHelpers.MediaTypeDictionary.ContainsKey(MediaType) ? MediaTypeEnum.Unknown
                    : MediaTypeEnumHelpers.MediaTypeDictionary[MediaType];
            }
            // A value with no dictionary entry is ignored and MediaType stays as it was. Otherwise
            // the first key mapped to that value is stored.
            set
            {
                if (!MediaTypeEnumHelpers.MediaTypeDictionary.ContainsValue(value))
                    return;

                MediaType = MediaTypeEnumHelpers.MediaTypeDictionary.First(x => x.Value == value).Key;
            }
        }
    }
}
