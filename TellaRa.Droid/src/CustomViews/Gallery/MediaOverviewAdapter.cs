/*
 * Feeds a RecyclerView strip of media thumbnails from the view model's NotDisabledFiles list and
 * pages in more items when the last one is bound. Binding the last position while the view model
 * reports ShouldLoadMore starts LoadMore, which shows the refresh spinner, asks the view model for
 * new items and announces the returned index range to the RecyclerView. OnNext announces a range
 * the same way for a pushed list, with the view model working out which indexes are new. Taps flow
 * from each MediaViewHolder into ItemClick, and image-change messages scroll the strip to the
 * given position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using TellaRa.Utils.MessagingCenter;
using Microsoft.Maui.ApplicationModel;
using TellaRa.Enums;
using TellaRa.Utils;
using AndroidX.SwipeRefreshLayout.Widget;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class MediaOverviewAdapter : RecyclerView.Adapter, IObserver<List<AulaMediaResultViewModel>>
    {
        readonly MediaFilesPlayerOverviewPageViewModel _mediaFilesPlayerOverviewPageViewModel;
        readonly SwipeRefreshLayout _refreshLayout;
        /// <summary>
        /// Holds the view model's own Observable, so ItemCount and binding always read whatever
        /// list it currently holds.
        /// </summary>
        Observable<List<AulaMediaResultViewModel>> AulaFileResults { get; set; }

        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemChanged;
        readonly RecyclerView _parent;
        public MediaOverviewAdapter(RecyclerView parent, MediaFilesPlayerOverviewPageViewModel mediaFilesPlayerOverviewPageViewModel, SwipeRefreshLayout refreshLayout)
        {
            _parent = parent;
            AulaFileResults = mediaFilesPlayerOverviewPageViewModel.NotDisabledFiles;
            _mediaFilesPlayerOverviewPageViewModel = mediaFilesPlayerOverviewPageViewModel;
            _refreshLayout = refreshLayout;
            GalleryImageChangedMessagingCenter.SubscribeImageChanged(this, OnImageChanged);
        }

        ~MediaOverviewAdapter()
        {
            GalleryImageChangedMessagingCenter.UnsubscribeImageChanged(this);
        }

        void OnImageChanged(object a, int position)
        {
            // Scrolls only when a refresh layout was supplied and the position lies below
            // ItemCount; with 5 items, position 5 is ignored.
            if (_refreshLayout is not null && ItemCount > position)
            {
                _parent?.SmoothScrollToPosition(position);
            }
        }

        /// <summary>
        /// A null list counts as empty, so the RecyclerView shows nothing instead of failing.
        /// </summary>
        public override int ItemCount => AulaFileResults.Value?.Count ?? 0;

        void OnClick(int position) => ItemClick?.Invoke(this, position);

        public void SetSelectedItem(int position) => ItemChanged?.Invoke(this, position);

        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (AulaFileResults.Value[position] is AulaMediaResultViewModel file && holder is MediaViewHolder casted)
            {
                casted.MediaControl.SetupCachingManager(CacheType.Low);

                casted.MediaControl.SetData(file);
                casted.MediaControl.ContentDescription = file.GetAccessLabel();

                // Every item except the last gets 3 dp of right padding as a gap to its neighbour,
                // and no bottom padding.
                if (position != AulaFileResults.Value.Count - 1)
                {
                    casted.MediaControl.SetPadding(
                        casted.MediaControl.PaddingLeft,
                        casted.MediaControl.PaddingTop,
                        MeasureUnitUtils.ConvertDpToPixels(3),
                        0
                        );
                }

                // Binding the last item is the paging trigger, and ShouldLoadMore stops it from
                // firing once the view model has nothing more.
                if (position == AulaFileResults.Value.Count - 1 && _mediaFilesPlayerOverviewPageViewModel.ShouldLoadMore)
                {
                    await LoadMore(casted);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;

            var itemView = LayoutInflater
                .From(context)
                .Inflate(Resource.Layout.MediaOverviewItem, parent, false);
            var viewHolder = new MediaViewHolder(itemView, OnClick);
            return viewHolder;
        }

        async Task LoadMore(MediaViewHolder mediaViewHolder)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // The finally block turns the spinner off even if the view model's LoadMore
                    // throws.
                    _refreshLayout.Refreshing = true;
                    var indexes = await _mediaFilesPlayerOverviewPageViewModel.LoadMore();
                    if (indexes?.Any() is true)
                    {
                        // Posting to the item view delays the insert notification until after the
                        // current bind, because RecyclerView rejects structural changes while it
                        // lays out. The range starts at the first index and spans the count, so
                        // [10, 11, 12] inserts 3 items from position 10.
                        mediaViewHolder?.ItemView?.Post(() =>
                        {
                            NotifyItemRangeInserted(indexes.First(), indexes.Count);
                        });
                    }
                }
                finally
                {
                    _refreshLayout.Refreshing = false;
                }
            });
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(List<AulaMediaResultViewModel> value)
        {
            var indexes = _mediaFilesPlayerOverviewPageViewModel.GetIndexesOfNewMediaFiles(value);
            // An empty result means there are no new files, so nothing is announced.
            if (indexes.Count == 0) return;
            NotifyItemRangeInserted(indexes[0], indexes.Count);
        }
    }
}
