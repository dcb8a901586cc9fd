/*
 * Adapter for a RecyclerView of editable media files. Every row uses the same layout and holder
 * type, and the shared CellType is passed to each holder when it is bound. Holders report taps
 * through OnChoosePhotoClick and OnDeleteMediaClick, which pass the position or media on to the
 * public actions that the owner sets.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Album.ViewHolders;
using TellaRa.Enums.Gallery;
using TellaRa.ViewModels.Files;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.Album.Adapters
{
    public class MediaSelectionAdapter : RecyclerView.Adapter
    {
        public Action<int> OnSelectMediaAction;
        public Action<AulaEditionMediaFileViewModel> OnDeleteMediaAction;
        public List<AulaEditionMediaFileViewModel> AulaMediaFileViewModels;
        /// <summary>
        /// Applies to every row; setting it does not refresh rows already bound until they are
        /// bound again.
        /// </summary>
        public MediaCellType CellType { get; set; } = MediaCellType.EmptyCell;

        public MediaSelectionAdapter(List<AulaEditionMediaFileViewModel> aulaMediaFileViewModels)
        {
            AulaMediaFileViewModels = aulaMediaFileViewModels;
        }

        /// <summary>
        /// Replaces the whole list and redraws every row, with no per-item change animations.
        /// </summary>
        public void SetNewData(List<AulaEditionMediaFileViewModel> aulaMediaFileViewModels)
        {
            AulaMediaFileViewModels = aulaMediaFileViewModels;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A null list counts as zero items.
        /// </summary>
        public override int ItemCount => AulaMediaFileViewModels?.Count ?? 0;

        public void OnDeleteMediaClick(AulaEditionMediaFileViewModel media)
        {
            // Does nothing when the owner has not set OnDeleteMediaAction.
            OnDeleteMediaAction?.Invoke(media);
        }

        public void OnChoosePhotoClick(int position)
        {
            OnSelectMediaAction?.Invoke(position);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var baseViewHolder = holder as BaseViewHolder;
            // Rows are matched to the list by position, so the holder at position 2 shows the
            // third view model.
            baseViewHolder.SetData(AulaMediaFileViewModels?.ElementAt(position), CellType);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.MediaSelectionOtherItemView, parent, false);
            view.ImportantForAccessibility = ImportantForAccessibility.Yes;
            // Every holder receives the same two callbacks, which route its taps back through this
            // adapter.
            return new MediaSelectionOtherItemViewHolder(view, OnChoosePhotoClick, OnDeleteMediaClick);
        }
    }
}
