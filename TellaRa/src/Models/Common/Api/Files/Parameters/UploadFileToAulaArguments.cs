/*
 * Builds the body for registering a file with exactly one of Media, File or Link set. The source
 * is an existing result view model, freshly uploaded content, or an edited link. Sections left
 * null are omitted from the JSON, so only the part that applies is sent. Creator is set by every
 * constructor except the parameterless one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class UploadFileToAulaArguments
    {
        /// <summary>
        /// Leaves every property unset; callers fill it through the setters.
        /// </summary>
        public UploadFileToAulaArguments()
        {
        }

        public float? Size { get; set; }

        /// <summary>
        /// Copies Id, which the other constructors leave null and therefore omit from the JSON.
        /// Media results are checked first: their file content is built from the whole result and
        /// nested inside Media, leaving File null. Types outside the three handled ones throw "Data
        /// invalid".
        /// </summary>
        public UploadFileToAulaArguments(AulaFileResultViewModel file)
        {
            Id = file.Id;
            Creator = new ObjectWithId(file.Creator.InstProfileId);
            if (file is AulaMediaResultViewModel mediaFile)
            {
                Media = new UploadMediaContentArguments
                {
                    MediaTypeEnum = mediaFile.MediaType,
                    Title = mediaFile.Title,
                    Description = mediaFile.Description,
                    Tags = mediaFile.Tags.Select(x => new ObjectWithId(x.InstitutionProfileId.Value)).ToList(),
                    Duration = mediaFile.Duration,
                    File = new UploadFileContentArguments(file)
                };
            }
            else if (file is AulaNormalFileResultViewModel normalFileFile)
            {
                File = new UploadFileContentArguments(normalFileFile);
            }
            else if (file is AulaLinkFileResultViewModel linkFile)
            {
                Link = new UploadLinkContentArguments
                {
                    Service = linkFile.Service,
                    AccessToken = linkFile.AccessToken,
                    ExternalFileId = linkFile.ExternalFileId,
                };
            }
            else
            {
                throw new Exception("Data invalid");
            }
        }

        /// <summary>
        /// Sets no Id. For a media view model, fileArguments goes inside Media, Tags becomes an
        /// empty list when RecipientTaggeds is null, and a 90-second Duration becomes 90.0. Other
        /// view models put fileArguments in File.
        /// </summary>
        public UploadFileToAulaArguments(
            long creatorInstitutionprofileId,
            UploadFileContentArguments fileArguments,
            IFileViewModel fileViewModel)
        {
            Creator = new ObjectWithId(creatorInstitutionprofileId);
            if (fileViewModel is IMediaFileViewModel mediaFile)
            {
                Media = new UploadMediaContentArguments
                {
                    MediaTypeEnum = mediaFile.MediaTypeEnum,
                    Title = mediaFile.Title,
                    Description = mediaFile.Description,
                    Tags = mediaFile.RecipientTaggeds?.Select(x => new ObjectWithId(x.InstitutionProfileId.Value)).ToList() ?? new List<ObjectWithId>(),
                    Duration = mediaFile.Duration?.TotalSeconds,
                    File = fileArguments
                };
            }
            else
            {
                File = fileArguments;
            }

            // Size is set on both branches from the view model's byte count.
            Size = fileViewModel.FileSizeInBytes;
        }

        /// <summary>
        /// Builds a link-only body; Media and File stay null and are omitted.
        /// </summary>
        public UploadFileToAulaArguments(AulaEditionLinkFileModel link, long instProfileId)
        {
            Creator = new ObjectWithId(instProfileId);
            Link = new UploadLinkContentArguments
            {
                AccessToken = link.AccessToken,
                ExternalFileId = link.ExternalFileId,
                Service = link.Service,
            };
        }

        public ObjectWithId Creator { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public UploadFileContentArguments File { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public UploadMediaContentArguments Media { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public UploadLinkContentArguments Link { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// A bool can never be null, so the Ignore setting never drops IsLoading and it is always
        /// written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsLoading { get; set; }
    }
}
