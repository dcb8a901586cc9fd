/*
 * Reads a OneDrive item with its children expanded and maps them into a CloudFolderViewModel for
 * the folder id and name the caller passes. MapToViewModel tells files from folders only by
 * whether a child has the file facet: those with one become files with their access token, and all
 * others become sub-folders with their web URL.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.ViewModels.CloudStorageIntegration;
using Newtonsoft.Json;

namespace TellaRa.DTOs.CloudStorage
{
    /// <summary>
    /// A OneDrive item with its children expanded; the next page of children is in children@odata.nextLink.
    /// </summary>
    public class OneDriveGetDTO
    {
        /// <summary>
        /// Null when the JSON carries no next-link field.
        /// </summary>
        [JsonProperty("children@odata.nextLink")]
        public string NextPageUrl { get; set; }

        [JsonProperty("children")]
        public List<OneDriveItemDTO> Children { get; set; }

        /// <summary>
        /// Children with a file facet become files, the others sub-folders.
        /// </summary>
        public CloudFolderViewModel MapToViewModel(string folderId, string folderName)
        {
            var children = Children ?? new List<OneDriveItemDTO>();
            return new CloudFolderViewModel
            {
                FolderId = folderId,
                FolderName = folderName,
                Folders = children.Where(c => c.File == null)
                    .Select(c => new CloudFolderViewModel { FolderId = c.Id, FolderName = c.Name, WebLink = c.WebUrl }).ToList(),
                Files = children.Where(c => c.File != null)
                    .Select(c => new CloudFileViewModel { FileId = c.Id, FileName = c.Name, FileType = CloudStorageFileType.File, AccessToken = c.AccessToken }).ToList(),
            };
        }
    }

    public class OneDriveItemDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("webUrl")]
        public string WebUrl { get; set; }

        /// <summary>
        /// Kept as a bare object because only whether it is null matters. A child whose JSON lacks
        /// the field, or sends it as null, is taken as a folder.
        /// </summary>
        [JsonProperty("file")]
        public object File { get; set; }

        /// <summary>
        /// Skipped by JSON, so it stays null after deserializing unless it is assigned.
        /// </summary>
        [JsonIgnore]
        public string AccessToken { get; set; }
    }
}
