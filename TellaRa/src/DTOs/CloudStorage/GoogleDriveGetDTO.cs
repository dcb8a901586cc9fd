/*
 * Reads one page of a Google Drive listing with Newtonsoft.Json and maps it into a
 * CloudFolderViewModel for the folder id and name the caller passes. MapToViewModel sorts the
 * items by mime type: those matching FolderMimeType become sub-folders with their web link, and
 * the rest become files carrying the access token.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.ViewModels.CloudStorageIntegration;
using Newtonsoft.Json;

namespace TellaRa.DTOs.CloudStorage
{
    /// <summary>
    /// One page of a Google Drive folder listing (fields nextPageToken and files).
    /// </summary>
    public class GoogleDriveGetDTO
    {
        /// <summary>
        /// Compared by exact string equality, so an item whose mime type is null or any other value
        /// counts as a file.
        /// </summary>
        public const string FolderMimeType = "application/vnd.google-apps.folder";

        [JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }

        [JsonProperty("files")]
        public List<GoogleDriveFileDTO> Files { get; set; }

        /// <summary>
        /// Items with the folder mime type become sub-folders, all others plain files.
        /// </summary>
        public CloudFolderViewModel MapToViewModel(string folderId, string folderName)
        {
            // A page without a files array maps to a folder with empty lists. For example, one
            // folder item and two others give one sub-folder and two files.
            var files = Files ?? new List<GoogleDriveFileDTO>();
            return new CloudFolderViewModel
            {
                FolderId = folderId,
                FolderName = folderName,
                Folders = files.Where(f => f.MimeType == FolderMimeType)
                    .Select(f => new CloudFolderViewModel { FolderId = f.Id, FolderName = f.Name, WebLink = f.WebViewLink }).ToList(),
                Files = files.Where(f => f.MimeType != FolderMimeType)
                    .Select(f => new CloudFileViewModel { FileId = f.Id, FileName = f.Name, FileType = CloudStorageFileType.File, AccessToken = f.AccessToken }).ToList(),
            };
        }
    }

    public class GoogleDriveFileDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        [JsonProperty("webViewLink")]
        public string WebViewLink { get; set; }

        /// <summary>
        /// Skipped by JSON, so it stays null after deserializing unless it is assigned.
        /// </summary>
        [JsonIgnore]
        public string AccessToken { get; set; }
    }
}
