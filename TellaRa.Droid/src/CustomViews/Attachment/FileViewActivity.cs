/*
 * Runs as a short-lived screen that starts DownloadManager downloads for a batch of files and then
 * closes. NewIntent puts the arguments in a static property rather than in the intent, and
 * OnCreate takes them and clears the property. A second NewIntent call before the activity is
 * created therefore replaces the first batch. Below Android 11 the write-storage permission is
 * requested first, and the download starts only if it is granted.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Utils.Files;
using Java.IO;
using System;
using System.Diagnostics;
using System.Net;
using Java.Lang;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.CustomViews.Attachment
{
   [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.Keyboard |
                                    ConfigChanges.KeyboardHidden, Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme")]
   public class FileViewActivity : AulaBaseAppCompatActivity
   {
      /// <summary>
      /// Request code that OnRequestPermissionsResult matches to recognise this screen's own
      /// permission request.
      /// </summary>
      private const int REQUEST_WRITE_EXTERNAL_STORAGE = 40054;
      private DownloadFileBatchActivityArguments _arguments;
      static DownloadFileBatchActivityArguments StaticArguments { get; set; }

      public static Intent NewIntent(DownloadFileBatchActivityArguments arguments)
      {
         Intent intent = new Intent(arguments.Context, typeof(FileViewActivity));
         StaticArguments = arguments;
         return intent;
      }

      protected override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);

         // When State reports that the app is destroyed, nothing else runs, and the static
         // arguments are left as they were.
         if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

         // Clearing the static property right after reading it keeps this batch from being picked
         // up again by a later launch.
         _arguments = StaticArguments;
         StaticArguments = null;
         if (AndroidVersionUtils.IsBuildVersionBelow(11) &&  CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
         {
            RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, REQUEST_WRITE_EXTERNAL_STORAGE);
         }
         else
         {
            DownloadFiles();
         }
      }

      public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
      {
         base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
         if (requestCode == REQUEST_WRITE_EXTERNAL_STORAGE && grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
         {
            DownloadFiles();
         }
         // The activity finishes whatever the outcome. A denied or cancelled request means nothing
         // is downloaded.
         this.Finish();
      }

      private void DownloadFiles()
      {
         try
         {
            var manager = (DownloadManager)GetSystemService(Context.DownloadService);
            // Registered on the arguments' Context rather than on this activity, so it can still
            // receive completion broadcasts after Finish. Releases after 7.1 use the NotExported
            // flag.
            var fileDownloadedBroadcastReceiver = new FileDowloadedBroadcastReceiver(_arguments);
            var filter = new IntentFilter(DownloadManager.ActionDownloadComplete);
            if (AndroidVersionUtils.IsBuildVersionBelowOrEqual(BuildVersionCodes.NMr1))
            {
               _arguments.Context.RegisterReceiver(fileDownloadedBroadcastReceiver, filter);
            }
            else
            {
               _arguments.Context.RegisterReceiver(fileDownloadedBroadcastReceiver, filter, ReceiverFlags.NotExported);
            }

            foreach (var file in _arguments.Files)
            {
               // The renamed value is written back into the caller's file model, so later code
               // that uses DownloadIds and Files sees the new names.
               file.Name = FilePathUtils.PrependGuidToFileName(file.Name);

               var uri = Uri.Parse(file.Url);

               var request = new DownloadManager.Request(uri);

               request.SetMimeType(GetMimeType(uri.ToString()));

               request.SetTitle(file.Name);

               request.SetDescription("Downloading attachment..");

               var root = new Java.IO.File(_arguments.SaveToFolderPath);
               if (!root.Exists())
               {
                  root.Mkdir();
               }

               // UrlEncode turns spaces into "+", and the Replace turns them back. For example,
               // "my file.pdf" becomes "my+file.pdf" and then "my file.pdf". A literal "+" is
               // encoded as "%2B", so it is not affected.
               string fileDownloadedPath = EncodePathString(_arguments.SubFolderPath + Java.IO.File.Separator + file.Name);

               request.SetDestinationInExternalPublicDir(_arguments.DirectoryType, Java.IO.File.Separator + fileDownloadedPath);
               request.SetNotificationVisibility(DownloadVisibility.VisibilityVisibleNotifyCompleted);
               // When the service is missing, -1 is recorded in DownloadIds instead of a real
               // download id.
               var refId = manager?.Enqueue(request) ?? -1;

               _arguments.DownloadIds.Add(refId);
            }

            // Runs once every request is queued, not when the downloads complete; the broadcast
            // receiver is told about completion.
            _arguments.OnDownloadFinished?.Invoke();
         }
         catch (IllegalStateException)
         {
            //ignored
         }
         catch (IllegalArgumentException)
         {
            //ignored
         }
         finally
         {
            // Runs after success and after either ignored exception, so the screen never stays
            // open. Any other exception type still propagates.
            Finish();
         }
      }

      /// <summary>
      /// These return directory type names, not full paths, for use as DirectoryType with
      /// SetDestinationInExternalPublicDir.
      /// </summary>
      public static string GetGalleryPath() => Android.OS.Environment.DirectoryPictures;
      public static string GetDownloadPath() => Android.OS.Environment.DirectoryDownloads;


      /// <summary>
      /// The MIME type comes from the extension in the URL. It is null when there is no extension
      /// or no known mapping.
      /// </summary>
      private string GetMimeType(string url)
      {
         string mimeType = null;
         string extension = MimeTypeMap.GetFileExtensionFromUrl(url);
         if (extension != null)
         {
            mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
         }
         return mimeType;
      }

      private string EncodePathString(string path) => WebUtility.UrlEncode(path).Replace("+", " ");
   }
}
