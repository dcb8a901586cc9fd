/*
 * Plain data holders for cloud storage listings: a folder keeps its child folders and files in
 * lists that start empty, forming a tree, and each file carries its id, type and access token.
 */
using System.Collections.Generic;
using TellaRa.Enums.CloudStorageIntegration;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.CloudStorageIntegration
{
    public class CloudFileViewModel
    {
        public string FileName;
        public string FileId;
        public CloudStorageFileType FileType;
        public string AccessToken;

        public string FilePlusType
        {
            get
            {
                // Joins the name and the enum member's name with a dot, so the suffix is the enum
                // name as written, not a lowercased extension.
                return FileName + "." + FileType.ToString();
            }
        }
    }
    
    public class CloudFolderViewModel
    {
        public string FolderId;
        public string FolderName;
        public string WebLink;
        
        public List<CloudFolderViewModel> Folders = new List<CloudFolderViewModel>();
        public List<CloudFileViewModel> Files = new List<CloudFileViewModel>();
    }
}
