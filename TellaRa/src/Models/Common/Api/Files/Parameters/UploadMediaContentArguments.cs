/*
 * Builds request bodies for attaching media, files or links. Media metadata wraps a file
 * reference. A file reference is built either from a file result view model or from a name plus
 * stored key info. A link body points at a file in an external service.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class UploadMediaContentArguments
    {
        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Duration { get; set; }

        public List<ObjectWithId> Tags { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Uses the same mapping as AttachmentMediaFileUploadArguments. Unmapped strings read as
        /// Unknown, a null MediaType throws inside ContainsKey, and values outside the table are
        /// ignored on set.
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

        public string MediaType { get; set; }

        public UploadFileContentArguments File { get; set; }
    }

    public class UploadFileContentArguments : Result.UploadFileKeyInfo
    {
        /// <summary>
        /// Copies the name, id, bucket and key from a file result view model.
        /// </summary>
        public UploadFileContentArguments(AulaFileResultViewModel file)
        {
            Name = file.Name;
            Id = file.Id;
            Bucket = file.Bucket;
            Key = file.Key;
        }

        /// <summary>
        /// Takes the bucket and key from the key info together with a separate name. Id stays null.
        /// </summary>
        public UploadFileContentArguments(string name, Result.UploadFileKeyInfo keyInfo)
        {
            Key = keyInfo.Key;
            Bucket = keyInfo.Bucket;
            Name = name;
        }

        public string Name { get; set; }

        public long? Id { get; set; }
    }

    public class UploadLinkContentArguments
    {
        public string ExternalFileId { get; set; }

        public string AccessToken { get; set; }

        public string Service { get; set; }
    }
}
