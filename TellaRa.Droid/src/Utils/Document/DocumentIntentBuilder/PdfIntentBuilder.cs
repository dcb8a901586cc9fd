/*
 * Builds a chooser for PDF files that points straight at the remote URL with type application/pdf.
 * A plain browser view of the same URL is offered as an extra choice. Nothing is downloaded, so
 * the intent is returned as an already completed task.
 */
using System.Threading.Tasks;
using Android.Content;
using TellaRa.Utils.Files;
using I18NPortable;
using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.Utils.Document.DocumentIntentBuilder
{
    public class PdfIntentBuilder : ViewDocIntentBuilder
    {
        public override Task<Intent> CreateIntent(string fileName, string fileUrl)
        {
            var browserIntent = new Intent(Intent.ActionView);
            browserIntent.SetData(Uri.Parse(fileUrl));
            var pdfIntent = new Intent(Intent.ActionView);
            pdfIntent.SetDataAndType(Uri.Parse(fileUrl), "application/pdf");
            var chooserIntent = Intent.CreateChooser(pdfIntent, "DOWNLOAD_PDF_CHOOSER_TITLE".Translate());
            // ExtraInitialIntents adds the browser intent to the front of the chooser's list.
            chooserIntent!.PutExtra(Intent.ExtraInitialIntents, new[] { browserIntent });

            return Task.FromResult(chooserIntent);
        }

        public override bool IsResponsible(string fileName)
        {
            return FileUtils.CheckIfFileExtensionIsPdf(fileName);
        }
    }
}
