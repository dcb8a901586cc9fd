using TellaRa.Droid.Views.LoadingOverlay;
using TellaRa.Plugins.ProccessingDelegate;

namespace TellaRa.Droid.Plugins.ProcessingDelegate
{
    /// <summary>
    /// Shows a request that creates something with files on the screen's loading overlay: the
    /// overlay is up while the request runs, and while files upload it tells how far they are.
    /// </summary>
    public class AndroidCommonProcessingDelegate : IProcessingDelegate
    {
        private readonly LoadingOverlay _loadingOverlay;

        public AndroidCommonProcessingDelegate(LoadingOverlay loadingOverlay)
        {
            _loadingOverlay = loadingOverlay;
        }

        public void StartUploadingEntity()
        {
            Utils.ThreadingUtils.ExecuteOnMainThread(() => _loadingOverlay?.StartLoading());
        }

        /// <summary>
        /// The share of the bytes sent is the overlay's description, so that it is read out.
        /// </summary>
        public void UploadingFiles(UploadingProcessTrackerManager processTrackerManager)
        {
            if (processTrackerManager == null || _loadingOverlay == null)
                return;

            processTrackerManager.ProgressChanged += (sentBytes, totalBytes) =>
            {
                var percentage = totalBytes == 0 ? 0 : (int)(sentBytes * 100 / totalBytes);
                Utils.ThreadingUtils.ExecuteOnMainThread(() => _loadingOverlay.ContentDescription = $"{percentage} %");
            };
        }
    }
}
