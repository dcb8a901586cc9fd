/*
 * Builds a full-screen media view in code from a zoomable photo view, a media icon and a hidden
 * pending notice, hands these to the base class's properties, and decides in SetData whether the
 * photo view should load a picture. When a picture has loaded, the photo view reports it to this
 * control's OnSetImageCompleted.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Enums;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Gallery
{
    /// <summary>
    /// One media item in the full-screen overview: the zoomable picture with the media icon over
    /// it and the notice for a picture that is still being processed.
    /// </summary>
    public class AulaMediaZoomControl : BaseAulaMediaControl
    {
        public AulaMediaZoomControl(Context context) : this(context, null)
        {
        }

        public AulaMediaZoomControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            AulaImageView = new AulaPhotoView(context);
            AulaThumbnailView = new MediaThumbnailIcon(context);
            PendingImageLabel = new TextView(context);
            // The pending notice starts hidden; it is added last, so it is drawn above the icon
            // and the photo, all three filling the control.
            var pendingContainer = new FrameLayout(context) { Visibility = ViewStates.Gone };
            pendingContainer.AddView(PendingImageLabel);
            PendingImageContainerView = pendingContainer;
            AddView(AulaImageView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(AulaThumbnailView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(PendingImageContainerView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            // Relays the photo view's completion, with the media type, to the control's own
            // handler.
            AulaImageView.OnSetImageCompleted += type => OnSetImageCompleted(type);
        }

        public AulaPhotoView AulaImageView { get; }

        public ImageView.ScaleType ImageScaleType
        {
            get => AulaImageView.GetScaleType();
            set => AulaImageView.SetScaleType(value);
        }

        public void SetupCachingManager(CacheType cacheType)
        {
            AulaImageView.SetupCachingManager(cacheType);
        }

        public override void SetData(AulaMediaResultViewModel aulaFileResult = null, string imageUrl = null, ThumbnailSizeEnum thumbnailSizes = ThumbnailSizeEnum.SMALL_THUMBNAIL)
        {
            // As in AulaMediaControl: a repeat of the last call or a pending picture keeps what
            // the base shows; otherwise the picture is loaded.
            var isRepeat = (_lastImageUrl != null && _lastImageUrl == imageUrl) || (_lastAulaFileResult != null && _lastAulaFileResult.Equals(aulaFileResult));
            // isRepeat is taken before this base call, so it compares against the values held from
            // the previous call; e.g. the same image URL twice means the second call does not
            // reload the photo.
            base.SetData(aulaFileResult, imageUrl, thumbnailSizes);
            // Only a pending picture counts: a pending video or message still goes on to load.
            var showsPendingPlaceholder = aulaFileResult != null
                && aulaFileResult.Status == Enums.File.FileStatusEnum.Pending
                && aulaFileResult.MediaType != Models.Common.Api.Files.Enums.MediaTypeEnum.Video
                && aulaFileResult.MediaType != Models.Common.Api.Files.Enums.MediaTypeEnum.Message;
            if (isRepeat || showsPendingPlaceholder)
            {
                return;
            }

            AulaImageView.SetData(aulaFileResult, imageUrl, thumbnailSizes);
        }
    }
}
