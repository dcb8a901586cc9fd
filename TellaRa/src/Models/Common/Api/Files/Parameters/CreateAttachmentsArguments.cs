/*
 * Builds the payload for creating attachments by sorting a mixed list of file view models into
 * four lists: media uploads, plain file uploads, cloud-service links and secure document ids. Each
 * upload entry gets a key looked up in the UploadingProcessTrackerManager for that view model,
 * plus a count derived from the file's byte size. The lists start empty, and the constructor only
 * appends to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Common.Api.Files.Parameters.AttachmentFeatureV2;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class CreateAttachmentsArguments
    {
        public readonly string InstitutionCode;

        public long OwnerInstitutionProfileId { get; set; }

        /// <summary>
        /// Each list starts empty rather than null, so the Ignore setting drops a list only when a
        /// caller assigns null to it.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AttachmentMediaFileUploadArguments> Media { get; set; } = new List<AttachmentMediaFileUploadArguments>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AttachmentLinkUploadArguments> Links { get; set; } = new List<AttachmentLinkUploadArguments>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AttachmentFileUploadArguments> Files { get; set; } = new List<AttachmentFileUploadArguments>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<long> AttachedSecureDocumentIds { get; set; } = new List<long>();

        public CreateAttachmentsArguments(
            string institutionCode,
            long ownerInstitutionProfileId,
            List<IMetaDataFileViewModel> files,
            UploadingProcessTrackerManager uploadFilesWithKeyInfo,
            long? albumId)
        {
            InstitutionCode = institutionCode;
            OwnerInstitutionProfileId = ownerInstitutionProfileId;

            // The type checks run in order, so a view model that matches more than one type goes
            // only to the first matching branch. Anything that matches none throws "Data invalid"
            // and aborts the whole construction.
            foreach (var file in files)
            {
                if (file is IMediaFileViewModel mediaFile)
                {
                    // Tags stays null, not empty, when the view model has no RecipientTaggeds.
                    // Every media entry built here gets the same AlbumId.
                    var attachment = new AttachmentMediaFileUploadArguments(
                        uploadFilesWithKeyInfo.LookForKey(mediaFile),
                        CalculateUploadingInfo(mediaFile.FileSizeInBytes))
                    {
                        Name = mediaFile.ValidNameToUpload,
                        MediaTypeEnum = mediaFile.MediaTypeEnum,
                        Tags = mediaFile.RecipientTaggeds?.Select(x => x.InstitutionProfileId.Value).ToList(),
                        AlbumId = albumId,
                        Title = mediaFile.Title,
                        Description = mediaFile.Description
                    };

                    Media.Add(attachment);
                }
                else if (file is IFileViewModel fileViewModel)
                {
                    // Plain files carry only a name, with no album, tags, title or description.
                    var attachment = new AttachmentFileUploadArguments(
                        uploadFilesWithKeyInfo.LookForKey(fileViewModel),
                        CalculateUploadingInfo(fileViewModel.FileSizeInBytes))
                    {
                        Name = fileViewModel.Name
                    };

                    Files.Add(attachment);
                }
                else if (file is IFileFromCloudServiceViewModel fileFromCloudServiceViewModel)
                {
                    // Cloud links get no tracker key and no size-based count; they carry only the
                    // service, external id and access token.
                    var attachment = new AttachmentLinkUploadArguments
                    {
                        Service = fileFromCloudServiceViewModel.Service,
                        ExternalFileId = fileFromCloudServiceViewModel.ExternalFileId,
                        AccessToken = fileFromCloudServiceViewModel.AccessToken
                    };

                    Links.Add(attachment);
                }
                else if (file is AttachedSecureDocumentFileViewModel attachedSecureDocumentFile)
                {
                    // For a secure document, only its id is kept.
                    AttachedSecureDocumentIds.Add(attachedSecureDocumentFile.SecureDocumentId);
                }
                else
                {
                    throw new Exception("Data invalid");
                }
            }
        }

        /// <summary>
        /// Rounds the size up to whole 5242880-byte blocks. For example, 12,000,000 bytes gives
        /// 2.29, so 3; exactly 5242880 bytes gives 1; an empty file gives 0.
        /// </summary>
        private MultipartUploadingInfoArguments CalculateUploadingInfo(ulong fileSize)
        {
            return new MultipartUploadingInfoArguments((int)Math.Ceiling(fileSize / 5242880d));
        }
    }
}
