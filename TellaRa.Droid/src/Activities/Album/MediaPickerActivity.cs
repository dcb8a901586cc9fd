/*
 * Runs a one-shot media pick for a caller that can only learn the outcome through a callback.
 * NewIntent stores the picker type, the callback and the multi-select flag in static fields,
 * because NewIntent has no instance, and returns the intent that starts this activity. OnCreate
 * then starts either the camera or a gallery chooser built from those values. OnActivityResult
 * turns what comes back into file view models, hands any it got to the callback and finishes.
 * Since the settings are static, NewIntent must run right before the activity starts, and a later
 * call replaces an earlier one's settings.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Enums;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Album
{
    /// <summary>
    /// Gets photos and videos from the phone: from its gallery, or taken with the camera. The
    /// picked media go to the callback given to NewIntent, together with the kind of pick; a
    /// cancelled pick hands on nothing. The activity shows nothing of its own and closes at once.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported = false)]
    public class MediaPickerActivity : AppCompatActivity
    {
        /// <summary>
        /// Ties the result in OnActivityResult to the picker started in OnCreate; a result with any
        /// other code is ignored, but the activity still finishes.
        /// </summary>
        private const int REQUEST_MEDIA_PICKER = 1100;

        /// <summary>
        /// Static so that the static NewIntent can hand these values to the instance it is about to
        /// start; each NewIntent call replaces them.
        /// </summary>
        private static AulaFilePickerEnum _pickerType;
        private static Action<AulaFilePickerEnum, List<IMetaDataFileViewModel>> _onFinished;
        private static bool _allowMultiple;

        /// <summary>
        /// The file a photo taken with the camera is written to.
        /// </summary>
        private Java.IO.File _cameraOutputFile;

        public static Intent NewIntent(Context context, AulaFilePickerEnum pickerType,
            Action<AulaFilePickerEnum, List<IMetaDataFileViewModel>> onFinished, bool allowMultiple = false)
        {
            _pickerType = pickerType;
            _onFinished = onFinished;
            _allowMultiple = allowMultiple;
            return new Intent(context, typeof(MediaPickerActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A non-null bundle means this instance is being recreated after the picker was
            // already launched, so starting it again would open a second picker.
            if (savedInstanceState == null)
                StartActivityForResult(CreatePickerIntent(), REQUEST_MEDIA_PICKER);
        }

        private Intent CreatePickerIntent()
        {
            switch (_pickerType)
            {
                case AulaFilePickerEnum.PhotoCamera:
                    // The ticks in the name give each capture its own file in the app's cache
                    // directory.
                    _cameraOutputFile = new Java.IO.File(CacheDir, "photo_" + DateTime.Now.Ticks + ".jpg");
                    var photoIntent = new Intent(MediaStore.ActionImageCapture);
                    // The camera app writes into this file through a content URI from the
                    // FileProvider whose authority is the package name, and the write grant lets
                    // it open that URI.
                    photoIntent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(this, PackageName, _cameraOutputFile));
                    photoIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    return photoIntent;
                case AulaFilePickerEnum.VideoCamera:
                    // No output location is given here, so the recorded video is read from the
                    // result intent's Data in OnActivityResult.
                    return new Intent(MediaStore.ActionVideoCapture);
                default:
                    // Asks for any openable file, with ExtraMimeTypes narrowing the wildcard type
                    // to images and videos; the chooser wraps it with an empty title.
                    var galleryIntent = new Intent(Intent.ActionGetContent);
                    galleryIntent.SetType("*/*");
                    galleryIntent.PutExtra(Intent.ExtraMimeTypes, new[] { "image/*", "video/*" });
                    galleryIntent.PutExtra(Intent.ExtraAllowMultiple, _allowMultiple);
                    galleryIntent.AddCategory(Intent.CategoryOpenable);
                    return Intent.CreateChooser(galleryIntent, string.Empty);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled or failed pick goes straight to Finish, so the callback never runs.
            if (requestCode == REQUEST_MEDIA_PICKER && resultCode == Result.Ok)
            {
                var medias = new List<IMetaDataFileViewModel>();
                if (_pickerType == AulaFilePickerEnum.PhotoCamera)
                {
                    // The photo is read from the file passed as ExtraOutput, not from data, and no
                    // intent is passed on to AddMedia for it.
                    AddMedia(medias, Android.Net.Uri.FromFile(_cameraOutputFile), null);
                }
                else if (data?.ClipData != null)
                {
                    // Several picked items arrive as ClipData; it is checked before Data, so a
                    // multiple selection is not cut down to one item.
                    for (var i = 0; i < data.ClipData.ItemCount; i++)
                        AddMedia(medias, data.ClipData.GetItemAt(i).Uri, data);
                }
                else if (data?.Data != null)
                {
                    AddMedia(medias, data.Data, data);
                }

                // An empty list, for example when AddMedia left out every item, is not reported to
                // the callback.
                if (medias.Count > 0)
                    _onFinished?.Invoke(_pickerType, medias);
            }

            Finish();
        }

        /// <summary>
        /// A file whose name cannot be read is left out.
        /// </summary>
        private void AddMedia(List<IMetaDataFileViewModel> medias, Android.Net.Uri uri, Intent data)
        {
            // Create builds the view model from the URI with this activity as context, plus the
            // result intent, which is null for a camera photo.
            var media = AndroidMediaFileModel.Create(uri, this, data);
            if (media != null)
                medias.Add(media);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // IsFinishing is false when the system destroys the activity without finishing it; the
            // callback is then kept for the recreated instance, and dropped only on a real finish.
            if (IsFinishing)
                _onFinished = null;
        }
    }
}
