/*
 * File chosen from a cloud service, with an external file id, an access token and a service name.
 */
namespace TellaRa.ViewModels;

public interface IFileFromCloudServiceViewModel : IMetaDataFileViewModel
{
    string ExternalFileId { get; }
    string AccessToken { get; }
    string Service { get; }
}
