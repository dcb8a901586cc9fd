/*
 * Lists cloud folders and downloads single files from Google and OneDrive for one account. Listing
 * methods return null when the response or its data is missing, and otherwise map the data to a
 * folder view model. Download methods build the media URL and authorize the service client for the
 * stored account. They then pass that client to the file service manager, resolved through the
 * service locator, which saves into the temporary cloud picture folder.
 */
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.CloudStorage;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.Web;
using TellaRa.Utils.Files;
using TellaRa.ViewModels.CloudStorageIntegration;
using CommonServiceLocator;

namespace TellaRa.ServiceManagers;

public class CloudStorageOAuthServiceManager : GenericServiceManager<CloudStorageOAuthService>
{
    /// <summary>
    /// Kept so each download can authorize the shared client again for the same account.
    /// </summary>
    private readonly LoginData _account;

    public CloudStorageOAuthServiceManager(LoginData account) : base(new CloudStorageOAuthService(account))
    {
        _account = account;
    }

    public async Task<CloudFolderViewModel> GetGoogleFilesFromFolder(string fileId, string fileName)
    {
        var response = await Service.GetGoogleFilesFromFolder(fileId);
        if (response?.Data == null)
        {
            return null;
        }

        return response.Data.MapToViewModel(fileId, fileName);
    }

    public async Task<FileConnectionResult> GetGoogleMedia(string fileId, string fileName)
    {
        // For fileId "abc" this appends "/abc?alt=media" to the Google API URL.
        var url = Urls.GOOGLE_API_URL.Add("/" + fileId + "?alt=media");

        Service.AddAuthToClient(_account);

        return await ServiceLocator.Current.GetInstance<IFileServiceManager>().DownloadFile(url, fileName, FilePathUtils.TempCloudPictureFolder, true, true, Service.Client);
    }

    public async Task<FileConnectionResult> GetOneDriveMedia(string fileId, string fileName)
    {
        var url = Urls.ONEDRIVE_API_URL.Add("/items/" + fileId + "/content");

        Service.AddAuthToClient(_account);

        return await ServiceLocator.Current.GetInstance<IFileServiceManager>().DownloadFile(url, fileName, FilePathUtils.TempCloudPictureFolder, true, true, Service.Client);
    }

    public async Task<CloudFolderViewModel> GetOneDriveFilesFromFolder(string fileId, string fileName, string path)
    {
        // OneDrive is queried by path; fileId and fileName only label the resulting view model.
        var response = await Service.GetOneDriveFilesFromFolder(path);
        if (response?.Data == null)
        {
            return null;
        }

        return response.Data.MapToViewModel(fileId, fileName);
    }
}
