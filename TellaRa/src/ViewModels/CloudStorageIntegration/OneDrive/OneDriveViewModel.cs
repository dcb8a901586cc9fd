/*
 * OneDrive implementation of the cloud provider interface used by
 * CloudStorageIntegrationViewModel. Unlike the Google Drive provider, it turns the navigation path
 * into a request path for the service manager. The other members supply display text, app and
 * store links, and OAuth settings.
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

namespace TellaRa.ViewModels.CloudStorageIntegration.OneDrive
{
    public class OneDriveViewModel : CloudStorageIntegrationProviderInterface
    {
        /// <summary>
        /// Translated once, on first use of the type, and kept in static fields from then on.
        /// </summary>
        private static readonly string NAME = "ONE_DRIVE".Translate();
        private static readonly string GO_TO_ONEDRIVE_BTN = "DOCUMENTS_TYPES_ONEDRIVE_FILES_LINK".Translate();
        private const string LINK_TO_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.microsoft.skydrive";
        private const string LINK_TO_APP = "ms-onedrive://sites";
        private const string LINK_TO_APP_STORE = "itms-apps://itunes.apple.com/us/app/microsoft-onedrive/id477537958?mt=8";
        private const string PACKAGE_NAME_ANDROID = "com.microsoft.skydrive";

        public string Name { get { return NAME; } }
        public string PackageName { get { return PACKAGE_NAME_ANDROID; } }
        public string GoToAppButtonName { get { return GO_TO_ONEDRIVE_BTN; } }
        public string LinkToApp { get { return GetLinkToApp(); } }
        public string LinkToAppStore { get { return GetLinkToAppStore(); } }

        public async Task<CloudFolderViewModel> GetRootFolder(CloudStorageOAuthServiceManager cloudStorageManager)
        {
            // The root is requested with id "root" and name "root:"; since no path is given,
            // GetSubFolder passes the id "root" as the path.
            return await GetSubFolder("root", "root:", cloudStorageManager);
        }

        public async Task<CloudFolderViewModel> GetSubFolder(string folderId, string folderName, CloudStorageOAuthServiceManager cloudStorageManager, string path=null)
        {
            // With no path, the folder id is used; otherwise the folder name is appended, e.g.
            // path "root:" and folder "Docs" give "root:/Docs", which is the same path the view
            // model records for that folder.
            return await cloudStorageManager.GetOneDriveFilesFromFolder(folderId, folderName, 
                (path == null) ? folderId : path+"/"+folderName);
        }

        public async Task<FileConnectionResult> ImportFile(string fileId, string fileName, CloudStorageOAuthServiceManager cloudStorageManager)
        {
            // The download goes through the service manager's OneDrive call, and its result is
            // returned unchanged.
            return await cloudStorageManager.GetOneDriveMedia(fileId, fileName);
        }

        public string GetLinkToAppStore()
        {
            // The platform is read from the service locator on each call; iOS gets the App Store
            // link and every other platform gets the Google Play link.
            if (ServiceLocator.Current.GetInstance<IDeviceInfo>().Platform == Platform.iOS)
                return LINK_TO_APP_STORE;
            else
                return LINK_TO_GOOGLE_PLAY;
        }

        public string GetLinkToApp()
        {
            return LINK_TO_APP;
        }
        public static CloudStorageAuthenticatorInfoModel GetAuthenticatorInfo(Platform platform)
        {
            // One client id serves both platforms and only the redirect URL differs; any platform
            // other than Android gets the iOS redirect.
            string clientId = CloudConf.OneDrivePrivateClientId;
            string redirectUrl = platform == Platform.Android 
                ? CloudConf.OneDriveAndroidPrivateRedirectUrl : CloudConf.OneDriveIOSPrivateRedirectUrl;

            CloudStorageAuthenticatorInfoModel cloudStorageAuthenticatorInfo = new CloudStorageAuthenticatorInfoModel(
                                                                                                clientId,
                                                                                                CloudConf.OneDriveScope,
                                                                                                CloudConf.OneDriveAuthUrl,
                                                                                                redirectUrl,
                                                                                                CloudConf.OneDriveAccesssTokenUrl
                                                                                                );
            return cloudStorageAuthenticatorInfo;
        }
    }
}
