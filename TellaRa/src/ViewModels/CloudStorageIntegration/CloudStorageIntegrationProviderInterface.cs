/*
 * Contract for one cloud storage provider. It supplies display names and app and store links. Its
 * async calls, each given the OAuth service manager, load the root folder, load a subfolder by id,
 * name and optional path, and import a file into a connection result.
 */
using System.Threading.Tasks;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Models.Common.Api.Files;
using TellaRa.ServiceManagers;

namespace TellaRa.ViewModels.CloudStorageIntegration;

public interface CloudStorageIntegrationProviderInterface
{
    string Name { get; }
    string PackageName { get; }
    string GoToAppButtonName { get; }
    string LinkToApp { get; }
    string LinkToAppStore { get; }

    Task<CloudFolderViewModel> GetRootFolder(CloudStorageOAuthServiceManager cloudStorageManager);
    Task<CloudFolderViewModel> GetSubFolder(string folderId, string folderName, CloudStorageOAuthServiceManager cloudStorageManager, string path = null);

    Task<FileConnectionResult> ImportFile(string fileId, string fileName, CloudStorageOAuthServiceManager cloudStorageManager);
}
