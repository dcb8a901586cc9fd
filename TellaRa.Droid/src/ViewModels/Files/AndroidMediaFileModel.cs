/*
 * Media variant of the picked-file model that adds media type, duration, orientation and aspect
 * ratio. Create wraps construction and returns null if the base constructor throws. Duration,
 * IsPortrait and the ratio are computed again on every access, each time opening a metadata
 * retriever or loading a bitmap.
 */
using Android.Media;
using System;
using System.Collections.Generic;
using TellaRa.Droid.Utils;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using Android.Content;
using Android.Graphics;
using TellaRa.Utils;
using TellaRa.Enums;
using Math = System.Math;
using TimeSpan = System.TimeSpan;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.ViewModels.Files
{
    public class AndroidMediaFileModel : AndroidFileModel, IMediaFileViewModel
    {
        public static AndroidMediaFileModel Create(Uri uri, Context context, Intent data = null)
        {
            try
            {
                return new AndroidMediaFileModel(uri, context, data);
            }
            catch
            {
                return null;
            }
        }

        protected AndroidMediaFileModel(Uri uri, Context context, Intent data) : base(uri, context, data)
        {
            // Runs after the base constructor has resolved the name, so Extension is available.
            MediaTypeEnum = FileManager.Instance.GetMediaType(Extension);
        }

        public ImageRotationModel ImageRotationModel { get; } = new ImageRotationModel();
        public List<RecipientViewModel> RecipientTaggeds { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public TellaRa.Models.Common.Api.Files.Enums.MediaTypeEnum MediaTypeEnum { get; set; }

        /// <summary>
        /// Duration metadata is in milliseconds, and a missing or unparsable value becomes zero.
        /// Any retriever failure yields null, and the retriever is released in every case.
        /// </summary>
        public TimeSpan? Duration
        {
            get
            {
                var retriever = new MediaMetadataRetriever();
                try
                {
                    retriever.SetDataSource(Context, Uri);
                    var time = retriever.ExtractMetadata(MetadataKey.Duration);
                    var timeInMillisec = 0L;
                    long.TryParse(time, out timeInMillisec);
                    return TimeSpan.FromMilliseconds(timeInMillisec);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    retriever.Release();
                }
            }
        }

        public bool ValidDimension => GalleryUtils.IsValidImageSize(this);

        /// <summary>
        /// Non-images count as portrait. Images are portrait unless the bitmap loads and is wider
        /// than it is tall: e.g. 1920x1080 gives false, and a failed load gives true.
        /// </summary>
        public bool IsPortrait
        {
            get
            {
                if (!FileManager.Instance.CheckIfFileIsImage(Extension))
                {
                    return true;
                }

                var bitmap = GalleryUtils.GetImageBitmap(this);
                return (bitmap != null && bitmap.Height < bitmap.Width) == false;
            }
        }

        /// <summary>
        /// Explicit interface property with its own storage, separate from the public
        /// RecipientTaggeds list of a different type.
        /// </summary>
        List<ProfileRecipientViewModel> IMediaFileViewModel.RecipientTaggeds { get; set; }

        /// <summary>
        /// Return -1 if it is not a image
        /// </summary>
        /// <returns></returns>
        public float GetWidthToHeightRatio()
        {
            if (!FileManager.Instance.CheckIfFileIsImage(Extension))
            {
                return -1;
            }
            // Width over height, e.g. 4000x3000 gives about 1.33; the result is also -1 when the
            // bitmap cannot be loaded.
            var bitmap = GalleryUtils.GetImageBitmap(this);
            if (bitmap != null)
            {
                return (float)bitmap.Width / (float)bitmap.Height;
            }
            return -1;
        }
    }
}
