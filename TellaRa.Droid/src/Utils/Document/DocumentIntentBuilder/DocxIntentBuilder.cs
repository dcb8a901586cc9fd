/*
 * Opens DOCX and ODT files. It first downloads the file into the app's external "downloaded_files"
 * folder, then wraps a view intent for that local copy in a chooser. The chooser also offers
 * opening the original URL in a browser. When the download result is null, CreateIntent returns
 * null and the caller shows its error dialog.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Webkit;
using AndroidX.Core.Content;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Utils.Files;
using I18NPortable;
using Java.IO;
using Object = Java.Lang.Object;
using String = Java.Lang.String;
using Uri = Android.Net.Uri;
using File = Java.IO.File;

namespace TellaRa.Droid.Utils.Document.DocumentIntentBuilder
{
    public class DocxIntentBuilder : ViewDocIntentBuilder
    {
        private Intent CreateSpecificIntent(string fileUrl)
        {
            var file = new File(fileUrl);
            // The package name is used as the FileProvider authority, so GetUriForFile throws
            // unless a provider is declared under that authority. The content URI lets the chosen
            // app open the file without file-path access.
            var fileUri = FileProvider.GetUriForFile(MainApplication.CurrentActivity,
                MainApplication.CurrentActivity.PackageName, file);
            var specificIntent = new Intent(Intent.ActionView);
            specificIntent.SetDataAndType(fileUri,
                MimeTypeMap.Singleton.GetMimeTypeFromExtension(MimeTypeMap.GetFileExtensionFromUrl(fileUrl)));
            // The grant flags pass read and write access on the content URI to whichever app is
            // picked.
            specificIntent.SetFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission |
                                    ActivityFlags.GrantPersistableUriPermission | ActivityFlags.NewTask);
            return specificIntent;
        }

        public override bool IsResponsible(string fileName)
        {
            return FileUtils.CheckIfFileExtensionIsDocx(fileName) || FileUtils.CheckIfFileExtensionIsOdt(fileName);
        }

        private Task<FileConnectionResult> DownloadFile(string fileUrl, string fileName) =>
            new TellaRa.Plugins.DownloadCacheManager.DownloadCacheManager(MainApplication.CurrentActivity
                .GetExternalFilesDir("downloaded_files").AbsolutePath
            ).Download(fileUrl, fileName, null);

        public override async Task<Intent> CreateIntent(string fileName, string fileUrl)
        {
            var browserIntent = new Intent(Intent.ActionView);
            browserIntent.SetData(Uri.Parse(fileUrl));

            var sourceFile = await DownloadFile(fileUrl, fileName);

            if (sourceFile == null)
            {
                return null;
            }

            // The viewer intent points at the downloaded local path, not at the remote URL.
            var chooserIntent = Intent.CreateChooser(CreateSpecificIntent(sourceFile.FilePath),
                "DOWNLOAD_PDF_CHOOSER_TITLE".Translate());
            chooserIntent!.PutExtra(Intent.ExtraInitialIntents, new[] { browserIntent });

            return chooserIntent;
        }
    }
}
