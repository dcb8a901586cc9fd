/*
 * Holds one media row, shows its file in an AulaMediaControl, and keeps the bound model so the
 * adapter can find its index on click.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Enums;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class MediaSelectionListViewHolder : RecyclerView.ViewHolder
    {
        private AulaMediaControl _mediaControl;
        public AulaEditionMediaFileViewModel AulaMediaFileViewModel { get; private set; }
        public RelativeLayout DeleteLayout;

        public MediaSelectionListViewHolder(View view) : base(view)
        {
            _mediaControl = view.FindViewById<AulaMediaControl>(Resource.Id.mediaControl);
            DeleteLayout = view.FindViewById<RelativeLayout>(Resource.Id.rlDelete);
            // The delete area gets the same accessibility text for every row.
            DeleteLayout.ContentDescription = AulaEditionMediaFileViewModel.AccessDeleteImageText;
        }

        public void SetData(AulaEditionMediaFileViewModel aulaMediaFileViewModel)
        {
            AulaMediaFileViewModel = aulaMediaFileViewModel;
            _mediaControl.ContentDescription = AulaMediaFileViewModel?.AccessFileLabel;

            // A local physical file takes priority; otherwise the remote file is shown, with no
            // thumbnail size and null for the second argument.
            if (aulaMediaFileViewModel.PhysicalFileViewModel != null)
            {
                _mediaControl.SetLocalData(aulaMediaFileViewModel.PhysicalFileViewModel);
            }
            else
            {
                _mediaControl.SetData(aulaMediaFileViewModel.RemoteFileViewModel, null, ThumbnailSizeEnum.None);
            }
        }
    }
}
