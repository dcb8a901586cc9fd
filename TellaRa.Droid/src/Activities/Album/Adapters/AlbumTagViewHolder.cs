/*
 * Draws one media cell that shows either a local file, which may offer left and right rotate
 * buttons, or a remote file as a small cached thumbnail. Rebinding can happen many times, so
 * visibility is reset on each bind. Click handlers are added only once per holder and act on
 * whichever local file was bound last.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Enums;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.Activities.Album.Adapters
{
    public class AlbumTagViewHolder : RecyclerView.ViewHolder
    {
        IMediaFileViewModel _physicalFileViewModel;
        AulaMediaControl _mediaControl;
        Android.Widget.RelativeLayout _rotateRightBtn;
        Android.Widget.RelativeLayout _rotateLeftBtn;
        /// <summary>
        /// Set to true once the rotate handlers are attached, so that a rebind does not stack extra
        /// handlers. Stacked handlers would rotate several steps per tap.
        /// </summary>
        bool _rotateClicksAttached;

        public AlbumTagViewHolder(View view) : base(view)
        {
            _mediaControl = view.FindViewById<AulaMediaControl>(Resource.Id.mediaControl);
            _rotateRightBtn = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.btn_rotate_media_right);
            _rotateLeftBtn = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.btn_rotate_media_left);
            // Accessibility labels for the rotate buttons are set once here, because they do not
            // depend on the bound item.
            _rotateRightBtn.ContentDescription = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_RIGHT;
            _rotateLeftBtn.ContentDescription = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_LEFT;
        }

        public void SetData(AulaEditionMediaFileViewModel aulaMediaFileViewModel)
        {
            if (aulaMediaFileViewModel.PhysicalFileViewModel != null)
            {
                _mediaControl.SetLocalData(aulaMediaFileViewModel.PhysicalFileViewModel);
                _physicalFileViewModel = aulaMediaFileViewModel.PhysicalFileViewModel;

                // Visibility is set on every bind, so a holder recycled for a remote item hides
                // the buttons of its earlier local item.
                _rotateRightBtn.Visibility = aulaMediaFileViewModel.CanRotate ? ViewStates.Visible : ViewStates.Gone;
                _rotateLeftBtn.Visibility = aulaMediaFileViewModel.CanRotate ? ViewStates.Visible : ViewStates.Gone;

                // The lambdas read _physicalFileViewModel when clicked, not when attached, so one
                // pair of handlers serves every later local bind.
                if (!_rotateClicksAttached)
                {
                    _rotateRightBtn.Click += (s, e) => RotateRightClicked();
                    _rotateLeftBtn.Click += (s, e) => RotateLeftClicked();
                    _rotateClicksAttached = true;
                }

            }
            else
            {
                _rotateRightBtn.Visibility = ViewStates.Gone;
                _rotateLeftBtn.Visibility = ViewStates.Gone;
                // Remote items go through the small cache and the minimum thumbnail size, so the
                // control is configured before SetData loads the image.
                _mediaControl.SetupCachingManager(Enums.CacheType.small);
                _mediaControl.SetData(aulaMediaFileViewModel.RemoteFileViewModel, null, ThumbnailSizeEnum.MIN);
            }

        }

        private void RotateLeftClicked()
        {
            // The rotation model is updated first. HandleRotation is then called with that same,
            // already rotated model.
            _physicalFileViewModel.ImageRotationModel.RotateLeft();
            _mediaControl.HandleRotation(_physicalFileViewModel);
        }

        private void RotateRightClicked()
        {
            _physicalFileViewModel.ImageRotationModel.RotateRight();
            _mediaControl.HandleRotation(_physicalFileViewModel);
        }
    }
}
