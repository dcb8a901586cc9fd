/*
 * Lets the user browse a cloud drive folder by folder and import a chosen file. Every remote call
 * goes to a provider object picked from the service enum in the constructor. SetAccount, called
 * directly or through OnAuthCompleted, must run before any folder or file call, because it creates
 * the OAuth service manager those calls pass on. LoadFolder pushes each opened folder onto a stack
 * and extends a text path, GoBackInFolders pops the stack and trims the path, and GetFile indexes
 * into the folder on top. Each loaded folder's generic files are retyped by extension and, when
 * OnlyMediaFiles is set, filtered to images, sound and video.
 */
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Models.Common.Api.Files;
using TellaRa.ServiceManagers;
using TellaRa.Utils.Files;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using TellaRa.Models.Institutions;
using TellaRa.OAuth;
using TellaRa.Utils;

namespace TellaRa.ViewModels.CloudStorageIntegration
{
	public class CloudStorageIntegrationViewModel
	{

		/// <summary>
		/// Set only for GoogleDrive and OneDrive; any other enum value leaves it null.
		/// </summary>
		public readonly CloudStorageIntegrationProviderInterface CloudProvider;
		public readonly CloudStorageService CloudStorageProviderEnum;
		/// <summary>
		/// When true, UpdateFileTypesAndSort drops every file that is not an image, sound or video,
		/// including files whose extension is not in the mapping.
		/// </summary>
		public bool OnlyMediaFiles = false;
        public bool EnableDownloadFile;

        /// <summary>
        /// Navigation history: the top is the folder currently shown and the bottom is the root.
        /// </summary>
        private readonly Stack<CloudFolderViewModel> _rootFolderStack = new Stack<CloudFolderViewModel>();
        /// <summary>
        /// Slash-joined folder names starting with "root:", e.g. "root:/Docs/Work"; passed to
        /// providers when fetching a subfolder and trimmed on going back.
        /// </summary>
        private string _folderPath = null;
        /// <summary>
        /// Holds the folder popped by the last GoBackInFolders, so reopening that folder skips a
        /// remote fetch.
        /// </summary>
        private CloudFolderViewModel _lastFolder = null;
        /// <summary>
        /// Maps an extension with its leading dot to a file type using the default comparer, so a
        /// key matches only in the exact case GetExtension returns; unlisted extensions keep the
        /// generic File type.
        /// </summary>
        readonly Dictionary<string, CloudStorageFileType> FileTypeMapping = new Dictionary<string, CloudStorageFileType> {
			  {".doc",CloudStorageFileType.Docs},
		      {".dot",CloudStorageFileType.Docs},
		      {".wbk",CloudStorageFileType.Docs},
		      {".docx",CloudStorageFileType.Docs},
		      {".docm",CloudStorageFileType.Docs},
		      {".dotx",CloudStorageFileType.Docs},
		      {".dotm",CloudStorageFileType.Docs},
		      {".docb",CloudStorageFileType.Docs},
		      {".xls",CloudStorageFileType.Excel},
		      {".xlt",CloudStorageFileType.Excel},
		      {".xlm",CloudStorageFileType.Excel},   
		      {".xlsx",CloudStorageFileType.Excel},
		      {".xlsm",CloudStorageFileType.Excel},
		      {".xltx",CloudStorageFileType.Excel},
		      {".xltm",CloudStorageFileType.Excel},
		      {".xlsb",CloudStorageFileType.Excel},
		      {".xla",CloudStorageFileType.Excel},
		      {".xlam",CloudStorageFileType.Excel},
		      {".xll",CloudStorageFileType.Excel},
		      {".xlw",CloudStorageFileType.Excel},
		      {".ppt",CloudStorageFileType.PowerPoint},
		      {".pot",CloudStorageFileType.PowerPoint},    
		      {".pps",CloudStorageFileType.PowerPoint},    
		      {".pptx",CloudStorageFileType.PowerPoint},   
		      {".pptm",CloudStorageFileType.PowerPoint},   
		      {".potx",CloudStorageFileType.PowerPoint},   
		      {".potm",CloudStorageFileType.PowerPoint},   
		      {".ppam",CloudStorageFileType.PowerPoint},   
		      {".ppsx",CloudStorageFileType.PowerPoint},   
		      {".ppsm",CloudStorageFileType.PowerPoint},   
		      {".sldx",CloudStorageFileType.PowerPoint},   
		      {".sldm",CloudStorageFileType.PowerPoint},   
		      {".bmp",CloudStorageFileType.Image},
		      {".jpeg",CloudStorageFileType.Image},
		      {".jpg",CloudStorageFileType.Image},
		      {".gif",CloudStorageFileType.Image},
		      {".png",CloudStorageFileType.Image},
		      {".aac",CloudStorageFileType.Sound},
		      {".aif",CloudStorageFileType.Sound},
		      {".cda",CloudStorageFileType.Sound},
		      {".flac",CloudStorageFileType.Sound},  
		      {".m4a",CloudStorageFileType.Sound},
		      {".mid",CloudStorageFileType.Sound},
		      {".midi",CloudStorageFileType.Sound},    
		      {".mp3",CloudStorageFileType.Sound},    
		      {".mpa",CloudStorageFileType.Sound},    
		      {".ogg",CloudStorageFileType.Sound},    
		      {".wav",CloudStorageFileType.Sound},    
		      {".wma",CloudStorageFileType.Sound},    
		      {".wpl",CloudStorageFileType.Sound},    
		      {".3g2",CloudStorageFileType.Video},
		      {".3gp",CloudStorageFileType.Video},
		      {".avi",CloudStorageFileType.Video},
		      {".flv",CloudStorageFileType.Video},
		      {".h264",CloudStorageFileType.Video},    
		      {".m4v",CloudStorageFileType.Video}, 
		      {".mkv",CloudStorageFileType.Video},  
		      {".mov",CloudStorageFileType.Video},  
		      {".mp4",CloudStorageFileType.Video},  
		      {".mpg",CloudStorageFileType.Video},     
		      {".mpeg",CloudStorageFileType.Video},     
		      {".rm",CloudStorageFileType.Video},   
		      {".swf",CloudStorageFileType.Video},  
		      {".vob",CloudStorageFileType.Video},  
		      {".wmv",CloudStorageFileType.Video},    
		      {".pdf",CloudStorageFileType.Pdf}
		  };

        private CloudStorageOAuthServiceManager _cloudStorageOAuthServiceManager;
		private LoginData _oAuthSessionAccount;

		public CloudStorageIntegrationViewModel (CloudStorageService cloudProvider)
		{
			_rootFolderStack = new Stack<CloudFolderViewModel>();
            // We choose our cloudStorageProvider depending on the provider
            switch (cloudProvider)
            {
                case CloudStorageService.GoogleDrive:
					CloudProvider =  new GoogleDrive.GoogleDriveViewModel();
                    break;
                case CloudStorageService.OneDrive:
					CloudProvider = new OneDrive.OneDriveViewModel();
                    break;
            }
			CloudStorageProviderEnum = cloudProvider;
		}

        /// <summary>
        /// Must come before LoadFolder and ImportFileFromProvider; calling it again replaces the
        /// manager, so later calls use the new account.
        /// </summary>
        public void SetAccount(LoginData account)
        {
            _oAuthSessionAccount = account;
            _cloudStorageOAuthServiceManager = new CloudStorageOAuthServiceManager(_oAuthSessionAccount);
        }
        
		/// <param name="a">Original Android button sender</param>
        public bool OnAuthCompleted(object a, LoginData account)
        {
            // A null or empty Error counts as success; on failure the previous account and manager
            // stay in place, and the return value tells the caller which case occurred.
            if (string.IsNullOrEmpty(account.Error))
            {
                SetAccount(account);
            }
            return string.IsNullOrEmpty(account.Error);
        }
		
		/// <remarks>
        /// If it exists, we have to pass the folder id, name etc..
        /// </remarks>
        public async Task<CloudFolderViewModel> LoadFolder(CloudFolderViewModel cloudFolder=null)
        {   
            // The stack and path are not cleared first; "root:" is appended to whatever path is
            // already held.
            if (cloudFolder == null)
            {
                _rootFolderStack.Push(await CloudProvider.GetRootFolder(_cloudStorageOAuthServiceManager));
                _folderPath += "root:";
            }
            else 
            {
                string nextFolderId = cloudFolder.FolderId;
                // Check if the subfolder is the same that we left before touching back
                if (_lastFolder?.FolderId == nextFolderId){
                    _rootFolderStack.Push(_lastFolder);
                    _folderPath = _folderPath + "/" + _lastFolder.FolderName;
                    _lastFolder = null;
                }
                else{
                    // The path passed is the parent's path, before this folder's name is appended;
                    // OneDrive builds its request path from it.
                    _rootFolderStack.Push(await CloudProvider.GetSubFolder(cloudFolder.FolderId, cloudFolder.FolderName, _cloudStorageOAuthServiceManager, _folderPath));
                    _folderPath = _folderPath + "/" + _rootFolderStack.Peek().FolderName;
                }
                
            }
            // Also runs for a reused folder; files retyped earlier no longer have the File type,
            // so they are skipped.
            UpdateFileTypesAndSort(_rootFolderStack.Peek().Files);
            return _rootFolderStack.Peek();
        }

        /// <summary>
        /// Mutates the given list in place; only files still typed as the generic File are looked
        /// up by extension, and all others keep the type the provider gave.
        /// </summary>
        private void UpdateFileTypesAndSort(List<CloudFileViewModel> files)
        {
            foreach (var file in files)
            {
                if (file.FileType == CloudStorageFileType.File)
                {
                    string extensionFile = FileUtils.GetExtension(file.FileName);
                    // A null extension is replaced by " ", which is never a key, so the indexer
                    // below is reached only with a non-null listed extension.
                    if (FileTypeMapping.ContainsKey(extensionFile ?? " "))
                    {
                        file.FileType = FileTypeMapping[extensionFile];
                    }
                }
            }

            // Documents, PDFs and unrecognized files are removed here, so Files shrinks and the
            // positions used by GetFile shift with it.
            if (OnlyMediaFiles)
            {
                files.RemoveAll((x) => x.FileType != CloudStorageFileType.Image 
                    && x.FileType != CloudStorageFileType.Sound 
                    && x.FileType != CloudStorageFileType.Video);
            }
        }

        /// <summary>
        /// Returns null both when nothing is open and when the root itself was popped; in the
        /// second case the path is left as it was.
        /// </summary>
        public CloudFolderViewModel GoBackInFolders()
        {   
            if (_rootFolderStack.Count == 0)
            {
                return null;
            }
            _lastFolder = _rootFolderStack.Pop();
            if (_rootFolderStack.Count == 0)
            {
                return null;
            }
            else 
            {
                // Removes "/" plus the popped name from the end, e.g. popping "Work" from
                // "root:/Docs/Work" removes 4+1=5 characters, giving "root:/Docs".
                int lenghtToRemove = _lastFolder.FolderName.Length+1;
                _folderPath = _folderPath.Remove(_folderPath.Length - lenghtToRemove, lenghtToRemove);
                return _rootFolderStack.Peek();   
            }
        }

        /// <summary>
        /// Positions count the folder's subfolders first and then its files, so subtracting
        /// Folders.Count gives the index into Files.
        /// </summary>
        public CloudFileViewModel GetFile(int position)
        {
            // position e.g. 7 and Folders.Count = 3 then 7-3=4
            return _rootFolderStack.Peek().Files[position-_rootFolderStack.Peek().Folders.Count];
        }

        //Contains the serviceConfs allowed to be used as CloudStorageProvider.
        public static List<CloudStorageService> AllowedToUseCloudStorageProvidersForAttachments()
        {
            // Built fresh on each call from permission checks; GoogleDrive comes first when both
            // are allowed, and the list is empty when neither is.
            List<CloudStorageService> allowedCloudStorageProviders = new List<CloudStorageService>();
            
            if (PermissionUtils.HasRightsOn(PermissionEnum.ATTACH_GOOGLE_DRIVE_FILE, true))
            {
                allowedCloudStorageProviders.Add(CloudStorageService.GoogleDrive);
            }

            if (PermissionUtils.HasRightsOn(PermissionEnum.ATTACH_ONEDRIVE_FILE, true))
            {
                allowedCloudStorageProviders.Add(CloudStorageService.OneDrive);
            }
            return allowedCloudStorageProviders;
        }

        public async Task<FileConnectionResult> ImportFileFromProvider(CloudFileViewModel file)
        {
            // Uses the manager created by SetAccount; the provider chooses the service-specific
            // download call for the file's id and name.
            return await CloudProvider.ImportFile(file.FileId, file.FileName, _cloudStorageOAuthServiceManager);
        }
    }
}
