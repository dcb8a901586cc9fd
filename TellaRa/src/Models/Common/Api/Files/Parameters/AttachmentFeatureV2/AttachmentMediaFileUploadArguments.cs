/*
 * Upload and metadata arguments for a media attachment. They add album, name, tags, title,
 * description and a media type kept as a category string.
 */
using TellaRa.Models.Common.Api.Files.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2
{
    public class AttachmentMediaFileUploadArguments : BaseFileUploadArguments
    {
        public AttachmentMediaFileUploadArguments()
        {
        }

        public AttachmentMediaFileUploadArguments(string uploadId, MultipartUploadingInfoArguments uploadingInfo)
            : base(uploadId, uploadingInfo)
        {
        }

        /// <summary>
        /// Null ids are left out of the JSON body.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? AlbumId { get; set; }

        public string Name { get; set; }

        public string MediaType { get; set; }

        public List<long> Tags { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// This property is not serialized and only views MediaType through
        /// MediaTypeEnumHelpers.MediaTypeDictionary. Reading an unmapped string gives Unknown.
        /// MediaType must not be null when read, because Dictionary.ContainsKey throws on a null
        /// key. Setting a value outside the table, such as Unknown, leaves MediaType unchanged.
        /// </summary>
        [JsonIgnore]
        public MediaTypeEnum MediaTypeEnum
        {
            get
            {
                return !MediaTypeEnumHelpers.MediaTypeDictionary.ContainsKey(MediaType) ? MediaTypeEnum.Unknown
                                                                                        : MediaTypeEnumHelpers.MediaTypeDictionary[MediaType];
            }
            set
            {
                if (!MediaTypeEnumHelpers.MediaTypeDictionary.ContainsValue(value))
                {
                    return;
                }

                MediaType = MediaTypeEnumHelpers.MediaTypeDictionary.First(x => x.Value == value).Key;
            }
        }
    }
}
