/*
 * Maps MediaTypeEnum values to and from the API's lowercase category strings and translated access
 * labels, and tells which media kinds have a duration. Every lookup uses one of two public static
 * dictionaries, so the conversions only know the image, video and sound entries.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Models.Common.Api.Files.Enums
{
    public static class MediaTypeEnumExtension
    {
        public static bool HasDuration(this MediaTypeEnum mediaType)
        {
            // Bit test that is true when mediaType shares any flag with Sound or Video.
            return (mediaType & (MediaTypeEnum.Sound | MediaTypeEnum.Video)) > 0;
        }
    }

    public static class MediaTypeEnumHelpers
    {
        public static Dictionary<string, MediaTypeEnum> MediaTypeDictionary = new Dictionary<string, MediaTypeEnum>
        {
            { "image", MediaTypeEnum.Image },
            { "video", MediaTypeEnum.Video },
            { "sound", MediaTypeEnum.Sound },
        };


        public static Dictionary<string, MediaTypeEnum> AccessStringDictionary = new Dictionary<string, MediaTypeEnum>
        {
            { "ACCESS_IMAGE_TYPE", MediaTypeEnum.Image },
            { "ACCESS_VIDEO_TYPE", MediaTypeEnum.Video },
            { "ACCESS_SOUND_TYPE", MediaTypeEnum.Sound }
        };

        public static string ToAccessString(this MediaTypeEnum type)
        {
            if (!AccessStringDictionary.ContainsValue(type))
            {
                return string.Empty;
            }

            // Finds the key for the value and passes it through I18NPortable's Translate. Values
            // outside the table return an empty string.
            return AccessStringDictionary.First(x => x.Value == type).Key.Translate();
        }

        public static MediaTypeEnum ToMediaTypeEnum(this string category)
        {
            if (category == null)
            {
                return MediaTypeEnum.Image;
            }

            // A null or unmapped category falls back to Image. The lookup is case-sensitive, so
            // "Video" also gives Image.
            return MediaTypeDictionary.ContainsKey(category) ? MediaTypeDictionary[category] : MediaTypeEnum.Image;
        }

        public static string ToMediaTypeString(this MediaTypeEnum category)
        {
            // Returns null for values outside the table, such as Unknown. For example, Video gives
            // "video".
            return !MediaTypeDictionary.ContainsValue(category) ? null
                                                                : MediaTypeDictionary.FirstOrDefault(x => x.Value == category).Key;
        }
    }
}
