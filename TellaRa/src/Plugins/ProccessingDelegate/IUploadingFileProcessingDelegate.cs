/*
 * Is handed the process tracker manager while files are uploading.
 */
namespace TellaRa.Plugins.ProccessingDelegate;


public interface IUploadingFileProcessingDelegate
{
    void UploadingFiles(UploadingProcessTrackerManager processTrackerManager);
}
