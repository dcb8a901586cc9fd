/*
 * Routes a file the user picks to a viewer. ProcessUIForFile is the entry point. It ignores calls
 * with an empty name or URL, then asks the shared controller whether it handles the file name. If
 * so, it hands off to OpenCorrespondingIntent; otherwise it starts FileViewActivity to download
 * and show the file in the app. OpenCorrespondingIntent awaits the controller's intent and starts
 * it only if an installed activity can resolve it. A null intent and a missing activity both end
 * in the same translated error dialog.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using AndroidX.Core.Content;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils.Document.DocumentIntentBuilder;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils.Files;
using CommonServiceLocator;
using I18NPortable;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Utils.Document
{
    public static class DocumentHelper
    {
        /// <summary>
        /// One shared instance, so every call asks the same builder controller.
        /// </summary>
        public static readonly ViewDocIntentBuilderController ViewDocIntentBuilderController =
            new ViewDocIntentBuilderController();

        public static async Task OpenCorrespondingIntent(Context context, string fileUrl,
            string fileName)
        {
            var intent = await ViewDocIntentBuilderController.CreateIntent(fileUrl, fileName);
            // A null intent means none could be built, and it is reported with the same dialog as
            // a missing handler.
            if (intent == null)
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts()
                {
                    Description = "DOWNLOAD_PDF_FILE_ERROR_DESCRIPTION".Translate()
                });

                return;
            }
            // MatchDefaultOnly keeps only activities in CATEGORY_DEFAULT, which are the ones an
            // implicit StartActivity can reach. Checking first avoids ActivityNotFoundException
            // when no handler is installed.
            if (context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly).ToList().Any())
            {
                context.StartActivity(intent);
            }
            else
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts()
                {
                    Description = "DOWNLOAD_PDF_FILE_ERROR_DESCRIPTION".Translate()
                });
            }
        }

        public static async Task ProcessUIForFile(Context context, string fileName, string fileUrl)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            if (string.IsNullOrEmpty(fileUrl))
            {
                return;
            }
            if (ViewDocIntentBuilderController.IsResponsible(fileName))
            {
                await OpenCorrespondingIntent(context, fileUrl, fileName);
            }
            else
            {
                // Files no builder claims go to the in-app viewer as a one-item download batch,
                // saved into FileViewActivity's download path.
                var intentOpenFile = FileViewActivity.NewIntent(
                    new DownloadFileBatchActivityArguments(
                        context,
                        FileViewActivity.GetDownloadPath(),
                        string.Empty,
                        null,
                        new[] { new DownloadFileActivityArguments(fileName, fileUrl) }));
                context.StartActivity(intentOpenFile);
            }
        }
    }
}
