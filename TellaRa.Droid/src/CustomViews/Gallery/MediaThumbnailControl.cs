/*
 * Lays out a set of media as a preview grid, with one large item on the first row and up to three
 * smaller ones on a second row. SetupData filters and sorts the given files into a private copy,
 * binds each slot from that copy by index, and then sizes the control from the item count. Tapping
 * one of the first three slots builds a player view model aimed at that slot's index and opens the
 * media overview. The fourth slot and its overlay open the album details page with the whole list.
 * SetupData needs LayoutParameters to be set, because it reads and writes their height.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Gallery;
using TellaRa.Enums;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Files.AulaFileResult;
using Android.Content.Res;
using Android.Graphics;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class MediaThumbnailControl : LinearLayout
    {
        /// <summary>
        /// Starts empty, so a tap that comes before SetupData passes an empty list onward rather
        /// than null.
        /// </summary>
        ObservableCollection<AulaMediaResultViewModel> AulaFileResults { get; set; } = new ObservableCollection<AulaMediaResultViewModel>();

        RelativeLayout _largeFirstRow;
        AulaMediaControl _firstItemFirstRow;
        RelativeLayout _firstMediaLayoutOnSecondRow;
        ViewGroup _secondRowLayout;
        RelativeLayout _secondMediaLayoutOnSecondRow;
        RelativeLayout _lastMediaLayoutOnSecondRow;

        AulaMediaControl _mediaControlFirstItem;
        AulaMediaControl _mediaControlSecondItem;
        AulaMediaControl _mediaControlLastItem;
        RelativeLayout _layoutViewMoreContainer;
        TextView _tvViewMore;
        /// <summary>
        /// Taken from the layout height at the first SetupData call and kept. Later calls size from
        /// this value, not from a height already cut down for a single item.
        /// </summary>
        double? _originalFullHeight;

        bool _overrideDeletePermission;
        bool _shouldShowCommentButtonForMedia;
        bool _shouldOnlyAllowToDownloadMedias;
        /// <summary>
        /// Key is the thumbnail size for the large first-row item, and Value is the size for the
        /// three smaller slots.
        /// </summary>
        private KeyValuePair<ThumbnailSizeEnum, ThumbnailSizeEnum>? _thumbnailSizes;
        public Action ReloadThreadOnTagChanged;

        public MediaThumbnailControl(Context context) : base(context)
        {
            Initialize();
        }

        public MediaThumbnailControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MediaThumbnailControl(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            var root = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.MediaThumbnailControlLayout, this, true);

            /** START VIEWS ON FIRST ROW **/
            _largeFirstRow = root.FindViewById<RelativeLayout>(Resource.Id.largeFirstRow);
            // The int tags on the first three slots are the indexes that OnViewMedia passes to the
            // player as ChoosingIndexFromAllMedia.
            _largeFirstRow.Tag = 0;
            _firstItemFirstRow = root.FindViewById<AulaMediaControl>(Resource.Id.firstItemFirstRow);
            _firstMediaLayoutOnSecondRow = root.FindViewById<RelativeLayout>(Resource.Id.firstMediaLayoutOnSecondRow);
            _firstMediaLayoutOnSecondRow.Tag = 1;

            _secondRowLayout = root.FindViewById<ViewGroup>(Resource.Id.secondRowLayout);
            /** END VIEWS ON FIRST ROW **/

            /** START VIEWS ON SECOND ROW **/
            _secondMediaLayoutOnSecondRow = root.FindViewById<RelativeLayout>(Resource.Id.secondMediaLayoutOnSecondRow);
            _secondMediaLayoutOnSecondRow.Tag = 2;
            _lastMediaLayoutOnSecondRow = root.FindViewById<RelativeLayout>(Resource.Id.lastMediaLayoutOnSecondRow);

            _mediaControlFirstItem = root.FindViewById<AulaMediaControl>(Resource.Id.mediaControlFirstItem);
            _mediaControlSecondItem = root.FindViewById<AulaMediaControl>(Resource.Id.mediaControlSecondItem);
            _mediaControlLastItem = root.FindViewById<AulaMediaControl>(Resource.Id.mediaControlLastItem);

            _tvViewMore = root.FindViewById<TextView>(Resource.Id.tvViewMore);
            _layoutViewMoreContainer = root.FindViewById<RelativeLayout>(Resource.Id.layoutViewMoreContainer);

            /** END VIEWS ON SECOND ROW **/



            _largeFirstRow.Click -= OnViewMedia;
            // Removing each handler before adding it leaves at most one subscription per handler
            // on each view.
            _largeFirstRow.Click += OnViewMedia;

            _firstMediaLayoutOnSecondRow.Click -= OnViewMedia;
            _firstMediaLayoutOnSecondRow.Click += OnViewMedia;

            _secondMediaLayoutOnSecondRow.Click -= OnViewMedia;
            _secondMediaLayoutOnSecondRow.Click += OnViewMedia;

            _lastMediaLayoutOnSecondRow.Click -= OnViewMore_Click;
            _lastMediaLayoutOnSecondRow.Click += OnViewMore_Click;

            _layoutViewMoreContainer.Click -= OnViewMore_Click;
            _layoutViewMoreContainer.Click += OnViewMore_Click;
        }

        void OnViewMore_Click(object sender, EventArgs e)
        {
            // The album page gets the filtered, sorted copy and the delete and download flags, but
            // not the comment flag or the reload callback.
            var intent = AlbumDetailsActivity.NewIntent(
                Context,
                new AlbumDetailPageFromAttachmentsViewModel(
                    AulaFileResults,
                    _overrideDeletePermission,
                    _shouldOnlyAllowToDownloadMedias));
            Context.StartActivity(intent);
        }

        void OnViewMedia(object sender, EventArgs e)
        {
            // Only the three slots given int tags in Initialize route here, so the cast reads
            // index 0, 1 or 2.
            var thumbnailTag = (int)(sender as View).Tag;
            var mediaFilesPlayerOverviewPageViewModel = new MediaFilesPlayerOverviewPageViewModel(
                    AulaFileResults,
                    _overrideDeletePermission,
                    _shouldShowCommentButtonForMedia,
                    _shouldOnlyAllowToDownloadMedias)
            {
                ChoosingIndexFromAllMedia = thumbnailTag
            };

            mediaFilesPlayerOverviewPageViewModel.ReloadThreadOnTagChanged = ReloadThreadOnTagChanged;
            // The view model decides whether navigation happens, and when it reports false no
            // activity is started.
            if (mediaFilesPlayerOverviewPageViewModel.ShouldNavigateToMediaFilesPlayer)
            {
                var intent = MediaOverviewActivity.NewIntent(
                Context,
                mediaFilesPlayerOverviewPageViewModel);
                Context.StartActivity(intent);
            }
        }

        public void SetupData(
            ObservableCollection<AulaMediaResultViewModel> aulaFileResults,
            bool overrideDeletePermission,
            bool shouldShowCommentButtonForMedia = false,
            bool shouldOnlyAllowToDownloadMedias = false,
            KeyValuePair<ThumbnailSizeEnum, ThumbnailSizeEnum>? thumbnailSizes = null,
            Action reloadThreadOnTagChanged = null,
            CacheType cacheType = CacheType.Normal)
        {
            // Without explicit sizes, the large item uses Thumbnail450440Type and the small slots
            // use Thumbnail800250Type.
            _thumbnailSizes = thumbnailSizes ?? new KeyValuePair<ThumbnailSizeEnum, ThumbnailSizeEnum>(
                ThumbnailSizeEnum.Thumbnail450440Type, ThumbnailSizeEnum.Thumbnail800250Type);
            // Set only on the first call, so later calls keep the first height that was read.
            _originalFullHeight = _originalFullHeight ?? LayoutParameters.Height;
            _overrideDeletePermission = overrideDeletePermission;
            _shouldShowCommentButtonForMedia = shouldShowCommentButtonForMedia;
            _shouldOnlyAllowToDownloadMedias = shouldOnlyAllowToDownloadMedias;

            // Drops items the current user cannot view and moves items whose video conversion is
            // still processing to the end. This works because false sorts before true and OrderBy
            // keeps the input order among equal keys. A null input becomes an empty list, which
            // hides the control.
            AulaFileResults = new ObservableCollection<AulaMediaResultViewModel>(
                aulaFileResults?.Where(x => x.IsViewableByCurrentUser)
                    .OrderBy(@file => @file.IsVideoConversionProcessing)
                    .ToList() ?? new List<AulaMediaResultViewModel>());
            ReloadThreadOnTagChanged = reloadThreadOnTagChanged;

            // Slots are bound before SetupHeight, which then sets visibility and size from the
            // resulting count.
            BindLargeView(cacheType);

            BindFirstItemOnSecondRow();
            BindSecondItemOnSecondRow();
            BindLastItemOnSecondRow();

            SetupHeight();
        }

        void SetupHeight()
        {
            var @params = LayoutParameters;
            // With no items the whole control is hidden and its height is left unchanged.
            if (AulaFileResults.Count == 0)
            {
                Visibility = ViewStates.Gone;
                return;
            }
            else
            {
                Visibility = ViewStates.Visible;
            }

            var height = _originalFullHeight.Value;
            if (AulaFileResults.Count == 1)
            {
                // A single item is shown at three quarters of the original height with the second
                // row hidden, so 400 px becomes 300 px.
                height = height / 4 * 3;
                _secondRowLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                _secondRowLayout.Visibility = ViewStates.Visible;
            }

            // A zero height falls back to 16:9 of the current activity's screen width. With
            // integer division, a 1080 px wide screen gives 1080 * 9 / 16 = 607 px.
            if (height == 0)
            {
                var displayMetrics = new DisplayMetrics();
                MainApplication.CurrentActivity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
                height = displayMetrics.WidthPixels * 9 / 16;
                LayoutParameters.Height = (int)height;
                return;
            }

            @params.Height = (int)height;
        }

        void BindLargeView(CacheType cacheType = CacheType.Normal)
        {
            if (AulaFileResults.Any())
            {
                var firstItem = AulaFileResults.ElementAt(0);
                // A lone item is shown whole with FitCenter, while with more items the large slot
                // is cropped to fill with CenterCrop.
                _firstItemFirstRow.ImageScaleType = AulaFileResults.Count == 1
                    ? ImageView.ScaleType.FitCenter
                    : ImageView.ScaleType.CenterCrop;

                _firstItemFirstRow.SetupCachingManager(cacheType);
                _firstItemFirstRow.SetData(firstItem, thumbnailSizes: _thumbnailSizes?.Key ?? ThumbnailSizeEnum.Thumbnail450440Type);
                _largeFirstRow.ContentDescription = firstItem.GetAccessLabel();
            }
        }

        void BindFirstItemOnSecondRow()
        {
            // True when the list has at least two items. Otherwise the slot becomes Invisible,
            // which keeps its space so the other slots in the row stay in place.
            if (AulaFileResults.Where((item, index) => index == 1).Any())
            {
                var firstItem = AulaFileResults.ElementAt(1);
                GenerateThumbnailControl(_mediaControlFirstItem, firstItem);
                _firstMediaLayoutOnSecondRow.ContentDescription = firstItem.GetAccessLabel();
                _firstMediaLayoutOnSecondRow.Visibility = ViewStates.Visible;
                return;
            }

            _firstMediaLayoutOnSecondRow.Visibility = ViewStates.Invisible;
        }

        void BindSecondItemOnSecondRow()
        {
            // Same pattern for the third item, which is shown when there are at least three.
            if (AulaFileResults.Where((item, index) => index == 2).Any())
            {
                var secondItem = AulaFileResults.ElementAt(2);
                GenerateThumbnailControl(_mediaControlSecondItem, secondItem);
                _secondMediaLayoutOnSecondRow.ContentDescription = secondItem.GetAccessLabel();
                _secondMediaLayoutOnSecondRow.Visibility = ViewStates.Visible;
                return;
            }

            _secondMediaLayoutOnSecondRow.Visibility = ViewStates.Invisible;
        }

        void BindLastItemOnSecondRow()
        {
            // The fourth slot has three states. Exactly four items shows the fourth thumbnail with
            // no overlay, more than four shows it under a count overlay, and fewer than four
            // removes the slot with Gone.
            _lastMediaLayoutOnSecondRow.Visibility = ViewStates.Visible;
            if (AulaFileResults.Where((item, index) => index == 3).Any() && AulaFileResults.Count == 4)
            {
                _layoutViewMoreContainer.Visibility = ViewStates.Invisible;
                var secondItem = AulaFileResults.ElementAt(3);
                GenerateThumbnailControl(_mediaControlLastItem, secondItem);
                _lastMediaLayoutOnSecondRow.Tag = 0;
                _lastMediaLayoutOnSecondRow.ContentDescription = secondItem.GetAccessLabel();
                return;
            }

            if (AulaFileResults.Count > 4)
            {
                _layoutViewMoreContainer.Visibility = ViewStates.Visible;
                var secondItem = AulaFileResults.ElementAt(3);
                GenerateThumbnailControl(_mediaControlLastItem, secondItem);
                // The overlay counts the items beyond the four shown, so 7 items give "3+".
                _tvViewMore.Text = $"{AulaFileResults.Count - 4}+";
                _lastMediaLayoutOnSecondRow.Tag = 1;
                return;
            }

            _lastMediaLayoutOnSecondRow.Visibility = ViewStates.Gone;
        }

        void GenerateThumbnailControl(AulaMediaControl aulaMediaControl, AulaMediaResultViewModel aulaFileResult)
        {
            // Small slots use the Value of the size pair and fall back to Thumbnail800250Type when
            // the pair is null.
            aulaMediaControl.SetData(aulaFileResult, thumbnailSizes: _thumbnailSizes?.Value ?? ThumbnailSizeEnum.Thumbnail800250Type);
        }
    }
}
