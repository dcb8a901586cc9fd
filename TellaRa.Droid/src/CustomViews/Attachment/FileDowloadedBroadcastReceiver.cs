using Android.App;
using Android.Content;

namespace TellaRa.Droid.CustomViews.Attachment
{
    /// <summary>
    /// Registered by FileViewActivity on the caller's context for one batch of downloads: it drops
    /// each finished download from the batch and unregisters itself once the whole batch is done.
    /// </summary>
    public class FileDowloadedBroadcastReceiver : BroadcastReceiver
    {
        private readonly DownloadFileBatchActivityArguments _arguments;

        public FileDowloadedBroadcastReceiver(DownloadFileBatchActivityArguments arguments)
        {
            _arguments = arguments;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent?.Action != DownloadManager.ActionDownloadComplete || _arguments == null)
                return;

            var downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);
            lock (_arguments.DownloadIds)
            {
                if (!_arguments.DownloadIds.Remove(downloadId) || _arguments.DownloadIds.Count > 0)
                    return;
            }
            _arguments.Context.UnregisterReceiver(this);
        }
    }
}
