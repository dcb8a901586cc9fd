/*
 * Lets the caller pick one or more files through the system document chooser and returns them as
 * AndroidFileModel objects through a callback. NewIntent stores the callback, the MIME filter and
 * the multi-select flag in static fields, which must be set before the activity starts; a newer
 * NewIntent call replaces them. OnCreate either requests the read-storage permission or opens the
 * chooser. A chooser result and a permission denial both end by finishing the activity. Picked
 * items whose extension is a media format come back as AndroidMediaFileModel.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Services.Singleton;
using System;
using System.Collections.Generic;
using static Android.Provider.MediaStore.Audio;
using Microsoft.Maui.Devices;

namespace TellaRa.Droid.Activities.Common
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported =false)]
    public class FilePickerActivity : AppCompatActivity
    {
        public static AndroidMediaPickerPlugin AndroidMediaPickerPlugin;

        /// <summary>
        /// Separate request codes keep the chooser result apart from the permission result.
        /// </summary>
        private const int REQUEST_FILE_PICKER = 1000;
        private const int REQUEST_READ_EXTERNAL_STORAGE = 1001;

        /// <summary>
        /// Static, so only one pending pick has a callback; OnDestroy clears it.
        /// </summary>
        private static Action<List<AndroidFileModel>> _filesSelectAction;

        public static string[] FileSelectType;

        private static bool _allowMultiple;

        /// <summary>
        /// The returned intent carries none of the options; they reach the activity only through
        /// the static fields.
        /// </summary>
        public static Intent NewIntent(Context context, Action<List<AndroidFileModel>> filesSelectAction, string[] types = null, bool allowMultiple = false)
        {
            var intent = new Intent(context, typeof(FilePickerActivity));
            _filesSelectAction = filesSelectAction;
            FileSelectType = types;
            _allowMultiple = allowMultiple;

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The storage permission is asked for only when the OS major version is below 11.
            // Only the major part of the version is compared, so a value such as "10.1" counts as 10.
            if (DeviceInfo.Version.Major < 11 &&
                CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
            {
                // The chooser is opened later from OnRequestPermissionsResult if the permission is
                // granted.
                RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, REQUEST_READ_EXTERNAL_STORAGE);
            }
            else
            {
                OpenFilePicker();
            }

        }

        private void OpenFilePicker()
        {
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionGetContent);
            intent.PutExtra(Intent.ExtraAllowMultiple, _allowMultiple);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);
            if (FileSelectType != null)
            {
                intent.PutExtra(Intent.ExtraMimeTypes, FileSelectType);
            }
            // Wrapped in a chooser with an empty title.
            intent = Intent.CreateChooser(intent, string.Empty);
            
            StartActivityForResult(intent, REQUEST_FILE_PICKER);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == REQUEST_FILE_PICKER && resultCode == Result.Ok)
            {
                var files = new List<AndroidFileModel>();
                // Multi-select results arrive in ClipData, which is checked before Data. A
                // ClipData with zero items still invokes the callback, with an empty list.
                if (data?.ClipData != null)
                {
                    for (int i = 0; i < data.ClipData.ItemCount; i++)
                    {
                        var uri = data.ClipData.GetItemAt(i).Uri;
                        // Each returned URI is granted read access for this app's own package
                        // before it is wrapped.
                        GrantUriPermission(PackageName, uri, ActivityFlags.GrantReadUriPermission);
                        files.Add(GetAndroidFileViewModel(uri, data));
                    }
                    _filesSelectAction?.Invoke(files);
                }
                else if (data?.Data != null)
                {
                    var uri = data.Data;
                    GrantUriPermission(PackageName, uri, ActivityFlags.GrantReadUriPermission);
                    files.Add(GetAndroidFileViewModel(uri, data));
                    _filesSelectAction?.Invoke(files);
                }
            }

            // Finish runs for every result. A cancelled or unmatched result finishes without
            // calling the callback.
            Finish();
        }

        private AndroidFileModel GetAndroidFileViewModel(Android.Net.Uri uri, Intent data = null)
        {
          // A plain model is built first to read the extension. Media formats get a fresh
          // AndroidMediaFileModel created from the same URI; everything else returns the plain
          // model.
          var fileVm = new AndroidFileModel(uri, this, data);
          if (FileManager.Instance.CheckIfFileIsMediaFormats(fileVm.Extension))
          {
            return AndroidMediaFileModel.Create(uri, this, data);
          }
          return fileVm;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == REQUEST_READ_EXTERNAL_STORAGE)
            {
                // An empty grantResults array is treated the same as a denial.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    OpenFilePicker();
                    return;
                }
                Finish();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // _allowMultiple is not cleared here; it keeps its value until the next NewIntent sets
            // it.
            _filesSelectAction = null;
            FileSelectType = null;
        }

    }
}
