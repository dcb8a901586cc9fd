/*
 * Builds one media cell by stacking a photo view, a media-type icon and a hidden pending notice,
 * then forwards data to the photo view. SetData loads a server picture unless the call repeats the
 * previous one or the base shows a pending placeholder. SetLocalData loads a device picture and
 * applies its stored rotation.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Enums;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Gallery
{
    /// <summary>
    /// One media cell: the picture (from the server or from the device) with the media icon
    /// over it and the notice for a picture that is still being processed. A local picture is
    /// turned as its rotation model says.
    /// </summary>
    public class AulaMediaControl : BaseAulaMediaControl
    {
        private readonly AulaPhotoView _photoView;

        public AulaMediaControl(Context context) : this(context, null)
        {
        }

        public AulaMediaControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _photoView = new AulaPhotoView(context);
            AulaThumbnailView = new MediaThumbnailIcon(context);
            PendingImageLabel = new TextView(context);
            var pendingContainer = new FrameLayout(context) { Visibility = ViewStates.Gone };
            pendingContainer.AddView(PendingImageLabel);
            PendingImageContainerView = pendingContainer;
            // Children are drawn in the order they are added, so the icon and then the pending
            // notice sit above the photo.
            AddView(_photoView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(AulaThumbnailView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(PendingImageContainerView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            // Passes the photo view's load-finished event on to this control's own handler.
            _photoView.OnSetImageCompleted += type => OnSetImageCompleted(type);
        }

        public ImageView.ScaleType ImageScaleType
        {
            get => _photoView.GetScaleType();
            set => _photoView.SetScaleType(value);
        }

        public void SetupCachingManager(CacheType cacheType)
        {
            _photoView.SetupCachingManager(cacheType);
        }

        public override void SetData(AulaMediaResultViewModel aulaFileResult = null, string imageUrl = null, ThumbnailSizeEnum thumbnailSizes = ThumbnailSizeEnum.SMALL_THUMBNAIL)
        {
            // The base shows the placeholder for a pending picture and skips a repeat of the last
            // call; the picture is loaded only when neither applies.
            var isRepeat = (_lastImageUrl != null && _lastImageUrl == imageUrl) || (_lastAulaFileResult != null && _lastAulaFileResult.Equals(aulaFileResult));
            base.SetData(aulaFileResult, imageUrl, thumbnailSizes);
            // Pending videos and messages are still loaded. For example, a pending photo returns
            // early, but a pending video goes on to load.
            var showsPendingPlaceholder = aulaFileResult != null
                && aulaFileResult.Status == Enums.File.FileStatusEnum.Pending
                && aulaFileResult.MediaType != Models.Common.Api.Files.Enums.MediaTypeEnum.Video
                && aulaFileResult.MediaType != Models.Common.Api.Files.Enums.MediaTypeEnum.Message;
            // isRepeat was computed before base.SetData ran, so it compares against the values
            // held before this call.
            if (isRepeat || showsPendingPlaceholder)
            {
                return;
            }

            // Clears any rotation left by an earlier SetLocalData on this control, so a server
            // picture is never shown turned.
            _photoView.Rotation = 0;
            _photoView.SetData(aulaFileResult, imageUrl, thumbnailSizes);
        }

        public override void SetLocalData(IMetaDataFileViewModel metadataFile)
        {
            base.SetLocalData(metadataFile);
            // Metadata that is not a media file gets only the base handling, and the photo view
            // and rotation are left as they were.
            if (metadataFile is IMediaFileViewModel mediaFile)
            {
                _photoView.SetLocalData(mediaFile);
                HandleRotation(mediaFile);
            }
        }

        public void HandleRotation(IMediaFileViewModel mediaFile)
        {
            // The enum's numeric value is used directly as degrees, and a null file or rotation
            // model falls back to Rotating0.
            _photoView.Rotation = (float)(mediaFile?.ImageRotationModel?.Rotation ?? RotatingEnum.Rotating0);
        }
    }
}
