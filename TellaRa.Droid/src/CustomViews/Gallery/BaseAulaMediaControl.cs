/*
 * Base layout for a gallery media tile that switches between a thumbnail view and a pending-image
 * placeholder. The three public view fields must be assigned, by a subclass or by layout code,
 * before SetData, SetPendingImagePlaceholder or OnSetImageCompleted runs, because those methods
 * use them without null checks. SetData remembers the last URL and media result so that repeated
 * calls with the same data return without touching the views. Pending images bypass that record
 * and clear it.
 */
using Android.Content;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using System;
using Android.Runtime;
using TellaRa.Enums;
using TellaRa.Enums.File;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class BaseAulaMediaControl : RelativeLayout
    {
        public Action OnViewMediaAction;
        public MediaThumbnailIcon AulaThumbnailView;
        public ViewGroup PendingImageContainerView;
        public TextView PendingImageLabel;


        public AulaMediaResultViewModel _lastAulaFileResult;
        public string _lastImageUrl;


        public BaseAulaMediaControl(Context context) : base(context)
        {
        }

        public BaseAulaMediaControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }

        public BaseAulaMediaControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }

        public BaseAulaMediaControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnSetImageCompleted(MediaTypeEnum type = MediaTypeEnum.Image)
        {
            // The thumbnail always receives the media type. It is hidden for every type except
            // Message, whose thumbnail stays visible.
            AulaThumbnailView.OnImageSet(type);
            if (type != MediaTypeEnum.Message)
            {
                AulaThumbnailView.Visibility = ViewStates.Gone;
            }
        }

        public virtual void SetData(AulaMediaResultViewModel aulaFileResult = null, string imageUrl = null, ThumbnailSizeEnum size = ThumbnailSizeEnum.SMALL_THUMBNAIL)
        {
            // Pending images and other non-video, non-message media get the placeholder. The
            // method clears the last recorded values before it returns, so a later call with the
            // finished file is not skipped.
            if (aulaFileResult != null && aulaFileResult.Status == FileStatusEnum.Pending)
            {
                if (aulaFileResult.MediaType != MediaTypeEnum.Video && aulaFileResult.MediaType != MediaTypeEnum.Message)
                {
                    SetPendingImagePlaceholder(aulaFileResult);
                    _lastImageUrl = null;
                    _lastAulaFileResult = null;

                    return;
                }

            }

            // The call is skipped if the URL matches the last non-null URL, or if the result
            // equals the last non-null result under its Equals. Either match alone is enough. For
            // example, two calls with imageUrl "a" but different results still return at the
            // second call.
            if ((_lastImageUrl != null && _lastImageUrl == imageUrl) || (_lastAulaFileResult != null && _lastAulaFileResult.Equals(aulaFileResult)))
            {
                return;
            }

            _lastImageUrl = imageUrl;
            _lastAulaFileResult = aulaFileResult;

            PendingImageContainerView.Visibility = ViewStates.Gone;
            AulaThumbnailView.Visibility = ViewStates.Visible;

            // With a null result, only the record and the visibility change. The thumbnail keeps
            // whatever media it last showed.
            if (aulaFileResult != null)
            {
                var file = new AulaEditionMediaFileViewModel(aulaFileResult);
                AulaThumbnailView.SetMedia(file);
            }
        }

        public virtual void SetPendingImagePlaceholder(AulaMediaResultViewModel file)
        {
            AulaThumbnailView.Visibility = ViewStates.Gone;
            PendingImageContainerView.Visibility = ViewStates.Visible;

            // The caption is looked up by key through I18NPortable, so the text follows the
            // current locale.
            PendingImageLabel.Text = "GALLERY_PENDING_IMAGE_CAPTION".Translate();
        }

        public virtual void SetLocalData(IMetaDataFileViewModel metadataFile)
        {
            // Files that are not IMediaFileViewModel are ignored and leave the tile unchanged.
            if (!(metadataFile is IMediaFileViewModel mediaFile))
            {
                return;
            }

            AulaThumbnailView.SetLocalData(mediaFile);
        }
    }
}
