/*
 * Base for builders that turn a document file into an Android view Intent. Each subclass declares
 * which file names it handles and whether the file must be downloaded locally before an intent is
 * created.
 */
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using Android.Content;
using Android;
using Android.Net;
using AndroidX.Core.Content;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Plugins.DownloadCacheManager;

namespace TellaRa.Droid.Utils.Document.DocumentIntentBuilder
{
    public abstract class ViewDocIntentBuilder
    {
        /// <summary>
        /// Defaults to false; subclasses override it to require a local copy.
        /// </summary>
        public virtual bool ShouldDownloadFileToLocalBeforeProcessing => false;
       
        public abstract Task<Intent> CreateIntent(string fileName, string fileUrl);
        public abstract bool IsResponsible(string fileName);

        public Task<FileConnectionResult> DownloadFile(
            string fileName, string fileUrl)
        {
            // Saves into the current activity's app-specific external "downloaded_files"
            // directory. The null is cast to pick the overload without an error handler.
            return new DownloadCacheManager(MainApplication.CurrentActivity.GetExternalFilesDir("downloaded_files").AbsolutePath)
                .Download(fileUrl, fileName, (UnauthorizedDownloadFileErrorHandler)null);
        }
    }
}
