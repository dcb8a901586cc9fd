/*
 * Google Drive implementation of the cloud provider interface used by
 * CloudStorageIntegrationViewModel. Folder listing and file import go straight to the OAuth
 * service manager's Google calls. The remaining members supply display text, app and store links
 * for the current platform, and the OAuth settings for sign-in.
 */
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files;
using TellaRa.ServiceManagers;
using TellaRa.OAuth.OAuthCloudStorage;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;


namespace TellaRa.ViewModels.CloudStorageIntegration.GoogleDrive
{
    public class GoogleDriveViewModel : CloudStorageIntegrationProviderInterface
    {
        /// <summary>
        /// Translated once, when the type is first used, and kept in static fields from then on.
        /// </summary>
        private static readonly string NAME = "GOOGLE_DRIVE".Translate();
        private static readonly string GO_TO_GOOGLEDRIVE_BTN = "DOCUMENTS_TYPES_GOOGLEDRIVE_FILES_LINK".Translate();
        private const string LINK_TO_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.google.android.apps.docs";
        private const string LINK_TO_APP = "googledrive://";
        private const string LINK_TO_APP_STORE = "itms-apps://itunes.apple.com/us/app/google-drive/id507874739?mt=8";
        private const string PACKAGE_NAME_ANDROID = "com.google.android.apps.docs";

        public const string FOLDER_FILE_TYPE = "application/vnd.google-apps.folder";
        public const string IMAGE_FILE_TYPE = "application/vnd.google-apps.photo";
        public const string DOC_FILE_TYPE = "application/vnd.google-apps.document";
        public const string SLIDES_FILE_TYPE = "application/vnd.google-apps.presentation";
        public const string SHEETS_FILE_TYPE = "application/vnd.google-apps.spreadsheet";
        public const string VIDEO_FILE_TYPE = "application/vnd.google-apps.video";

        public string Name { get { return NAME; } }
        public string PackageName { get { return PACKAGE_NAME_ANDROID; } }
        public string GoToAppButtonName { get { return GO_TO_GOOGLEDRIVE_BTN; } }
        public string LinkToAppStore { get { return GetLinkToAppStore(); } }
        public string LinkToApp { get { return LINK_TO_APP; } }

        public async Task<CloudFolderViewModel> GetRootFolder(CloudStorageOAuthServiceManager cloudStorageManager)
        {
            // Google Drive accepts the alias "root" as the id of the top folder; the same value is
            // used as its display name.
            return await GetSubFolder("root", "root", cloudStorageManager);
        }

        public async Task<CloudFolderViewModel> GetSubFolder(string folderId, string folderName, CloudStorageOAuthServiceManager cloudStorageManager, string path=null)
        {
            // Folders are looked up by id and name only; the listing and its conversion to a
            // CloudFolderViewModel happen in the service manager.
            return await cloudStorageManager.GetGoogleFilesFromFolder(folderId, folderName);
        }

        public async Task<FileConnectionResult> ImportFile(string fileId, string fileName, CloudStorageOAuthServiceManager cloudStorageManager)
        {
            // The download happens in the service manager, and its result is returned unchanged.
            return await cloudStorageManager.GetGoogleMedia(fileId, fileName);
        }

        public string GetLinkToAppStore()
        {
            // Resolves the device platform through the service locator on each read of
            // LinkToAppStore; iOS gets the App Store link and every other platform gets the Google
            // Play link.
            if (ServiceLocator.Current.GetInstance<IDeviceInfo>().Platform == Platform.iOS)
                return LINK_TO_APP_STORE;
            else
                return LINK_TO_GOOGLE_PLAY;
        }

       public static CloudStorageAuthenticatorInfoModel GetAuthenticatorInfo(Platform platform)
        {
			
            // Android uses its own client id and redirect URL; any other platform, not only iOS,
            // gets the iOS values, while scope, authorization URL and token URL are shared.
            string clientId = (platform == Platform.Android) ? CloudConf.AndroidReleasePrivateClientId : CloudConf.IOSPrivateClientId;
            string redirectUrl = (platform == Platform.Android) ? CloudConf.AndroidPrivateRedirectUrl : CloudConf.IOSPrivateRedirectUrl;

            CloudStorageAuthenticatorInfoModel cloudStorageAuthenticatorInfo = 
                                            new CloudStorageAuthenticatorInfoModel(clientId,
                                                                                    CloudConf.GoogleScope,
                                                                                    CloudConf.GoogleAuthUrl,
                                                                                    redirectUrl,
                                                                                    CloudConf.GoogleAccesssTokenUrl);

            return cloudStorageAuthenticatorInfo;
        }
    }
}
