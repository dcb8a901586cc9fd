/*
 * Shows one media item full-size in a zoomable control, chosen by position from the view model's
 * NotDisabledFiles list. OnCreateView inflates the layout, wires the image tap to OnImageClicked
 * and then fills the control through SetData. A tap reports the fragment's position to the
 * listener given at construction. When the fragment is created through the parameterless
 * constructor it has no view model, so binding and tap handling both return early.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class MediaOverviewFragment : Fragment
    {
        private MediaFilesPlayerOverviewPageViewModel _mediaFilesPlayerOverviewPageViewModel;
        public System.Action OnSelectItem;

        AulaMediaZoomControl _aulaMediaControl;

        Action<int> _listener;
        private int _position;
        private readonly bool _useThumbnail;

        public MediaOverviewFragment()
        {
        }

        /// <summary>
        /// The position stays fixed for the fragment's lifetime and indexes whatever list the view
        /// model holds at bind and tap time.
        /// </summary>
        public MediaOverviewFragment(MediaFilesPlayerOverviewPageViewModel mediaFilesPlayerOverviewPageViewModel, int position, Action<int> listener)
        {
            _mediaFilesPlayerOverviewPageViewModel = mediaFilesPlayerOverviewPageViewModel;
            _listener = listener;
            _position = position;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.MediaOverviewFragmentLayout, container, false);
            _aulaMediaControl = view.FindViewById<AulaMediaZoomControl>(Resource.Id.aulaMediaControl);

            // FitCenter shows the whole item scaled inside the control, without cropping.
            _aulaMediaControl.ImageScaleType = ImageView.ScaleType.FitCenter;

            _aulaMediaControl.AulaImageView.SetAction(OnImageClicked);
            SetData();

            return view;
        }

        public void OnImageClicked()
        {
            // Throws if _position is outside the current list; does nothing if the view model is null.
            if (_mediaFilesPlayerOverviewPageViewModel is null)
            {
                return;
            }
            // Items that are not playable get a match-parent layout centred in the parent and take
            // focus, while playable ones keep their layout. The listener is told in both cases.
            if (!_mediaFilesPlayerOverviewPageViewModel.NotDisabledFiles.Value[_position].IsMediaPlayable)
            {
                var layoutParams = new RelativeLayout.LayoutParams(
                    RelativeLayout.LayoutParams.MatchParent,
                    RelativeLayout.LayoutParams.MatchParent);
                layoutParams.AddRule(LayoutRules.CenterInParent);
                _aulaMediaControl.LayoutParameters = layoutParams;
                _aulaMediaControl.RequestFocus();
            }
            _listener?.Invoke(_position);
        }

        public void SetData()
        {
            SetMediaData(_aulaMediaControl, _position);
        }

        void SetMediaData(AulaMediaZoomControl aulaMediaControl, int position)
        {
            // An empty list returns here, but a non-empty list with no item at this position makes
            // ElementAt throw.
            if (_mediaFilesPlayerOverviewPageViewModel is null || !_mediaFilesPlayerOverviewPageViewModel.NotDisabledFiles.Value.Any())
            {
                return;
            }

            var item = _mediaFilesPlayerOverviewPageViewModel.NotDisabledFiles.Value.ElementAt(position);

            aulaMediaControl.ContentDescription = item.GetAccessLabel();
            aulaMediaControl.SetupCachingManager(TellaRa.Enums.CacheType.Low);
            aulaMediaControl.SetData(item);
        }
    }
}
