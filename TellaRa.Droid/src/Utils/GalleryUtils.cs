using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Reads the size of picked images and saves gallery media to the phone's pictures folder.
    /// </summary>
    public static class GalleryUtils
    {
        /// <summary>
        /// The longest side, in pixels, that an image may have to be uploaded as it is; a larger
        /// one gets the "image too large" warning.
        /// </summary>
        public const int MaxImageSideInPixels = 10000;

        /// <summary>
        /// Decodes only the bounds: the size is known without loading the pixels. Null when the
        /// file cannot be read as an image.
        /// </summary>
        public static Bitmap GetImageBitmap(AndroidMediaFileModel mediaFile)
        {
            try
            {
                using var stream = mediaFile.GetStream(mediaFile.Name);
                return stream == null ? null : BitmapFactory.DecodeStream(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Files that are no images are always valid; an image is valid when it can be read and
        /// none of its sides is longer than MaxImageSideInPixels.
        /// </summary>
        public static bool IsValidImageSize(AndroidMediaFileModel mediaFile)
        {
            if (!FileManager.Instance.CheckIfFileIsImage(mediaFile.Extension))
            {
                return true;
            }
            var bitmap = GetImageBitmap(mediaFile);
            return bitmap != null && Math.Max(bitmap.Width, bitmap.Height) <= MaxImageSideInPixels;
        }

        /// <summary>
        /// True when every media file in the list has a valid size; files that are no media files
        /// are not checked.
        /// </summary>
        public static bool IsValidImageSize(this IEnumerable<AndroidFileModel> files)
            => files.OfType<AndroidMediaFileModel>().All(file => file.ValidDimension);

        /// <summary>
        /// Downloads the media into the pictures folder, in a sub folder named after the album.
        /// onDownloadFinished runs once every download is queued.
        /// </summary>
        public static void SaveMediasToGallery(Context context, string albumName, IEnumerable<AulaMediaResultViewModel> medias,
            Action onDownloadFinished = null)
        {
            var files = medias
                .Select(media => new DownloadFileActivityArguments(media.Name, media.Url))
                .ToArray();
            var intent = FileViewActivity.NewIntent(new DownloadFileBatchActivityArguments(
                context,
                FileViewActivity.GetGalleryPath(),
                albumName ?? string.Empty,
                onDownloadFinished,
                files));
            context.StartActivity(intent);
        }
    }
}
