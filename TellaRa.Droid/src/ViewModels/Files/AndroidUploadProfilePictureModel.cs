/*
 * Upload model for an edited profile picture held as an in-memory bitmap and always exposed as a
 * JPEG image. The constructor measures the encoded size by writing the bitmap to a temporary cache
 * file and then deleting it. GetStream encodes the bitmap again on each call.
 */
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Utils.Files;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using Java.IO;

namespace TellaRa.Droid.ViewModels.Files
{
    public class AndroidUploadProfilePictureModel : IMediaFileViewModel
    {
        private readonly Bitmap _imageBitmap;
        public MediaTypeEnum MediaTypeEnum { get; set; } = MediaTypeEnum.Image;
        public ImageRotationModel ImageRotationModel { get; } = new ImageRotationModel();
        public bool ValidDimension { get; } = true;

        public AndroidUploadProfilePictureModel(Context context, AndroidMediaFileModel originalPicture,
            Bitmap imageBitmap)
        {
            _imageBitmap = imageBitmap;
            // Keeps the original base name and forces a .JPG extension, e.g. photo.png becomes
            // photo.JPG.
            Name = System.IO.Path.GetFileNameWithoutExtension(originalPicture.Name) + ".JPG";
            Extension = ".JPG";

            var file = new Java.IO.File(context.CacheDir, "temp_bitmap_file.jpg");

            // Encoding errors are ignored; if no file was written, Length returns 0 and the
            // reported size is 0.
            try
            {
                using (var fileStream = new FileStream(file.AbsolutePath, FileMode.Create))
                {
                    _imageBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fileStream);
                }
            }
            catch (System.Exception e)
            {
            }

            FileSizeInBytes = (ulong)file.Length();
            // Megabytes from bytes, e.g. 2097152 bytes gives 2.
            FileSize = FileSizeInBytes / (decimal)1048576;
            file.Delete();
        }

        public string Name { get; }
        public string ValidNameToUpload => Name;
        public string Extension { get; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Each call returns a new stream that the caller owns; the identifier is ignored.
        /// </summary>
        public Stream GetStream(string identifier)
        {
            var stream = new MemoryStream();
            _imageBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            return stream;
        }

        /// <summary>
        /// There is nothing to remove, since the temp file is deleted in the constructor.
        /// </summary>
        public void CleanUpStream()
        {
        }

        public decimal FileSize { get; }
        public ulong FileSizeInBytes { get; }

        public List<ProfileRecipientViewModel> RecipientTaggeds { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Never assigned, so Duration is always null and IsPortrait is always false.
        /// </summary>
        public System.Nullable<System.TimeSpan> Duration { get; }
        public bool IsPortrait { get; }
    }
}
