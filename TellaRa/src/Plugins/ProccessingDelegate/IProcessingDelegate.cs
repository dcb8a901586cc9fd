/*
 * Adds a callback for starting an entity upload to the file-upload tracking callback.
 */
namespace TellaRa.Plugins.ProccessingDelegate;

public interface IProcessingDelegate : IUploadingFileProcessingDelegate
{
    void StartUploadingEntity();
}
