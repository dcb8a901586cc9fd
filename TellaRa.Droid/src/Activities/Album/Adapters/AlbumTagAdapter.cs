/*
 * Feeds a RecyclerView with one cell per media item, each drawn by AlbumTagViewHolder from the
 * item at its position. A null list counts as empty. Cells are inflated from a fixed layout, and
 * binding hands the whole item to the holder.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Enums;
using TellaRa.Locales;
using TellaRa.Models.Gallery;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.Album.Adapters
{
    public class AlbumTagAdapter : RecyclerView.Adapter
    {
        public Action<int> OnCellClicked;
        public Action<int> OnChoosePhoto;
        
        public List<AulaEditionMediaFileViewModel> AulaMediaFileViewModels;

        public AlbumTagAdapter(List<AulaEditionMediaFileViewModel> aulaMediaFileViewModels)
        {
            AulaMediaFileViewModels = aulaMediaFileViewModels;
        }

        /// <summary>
        /// A null list gives 0, so the RecyclerView draws no cells instead of failing.
        /// </summary>
        public override int ItemCount => AulaMediaFileViewModels?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            // The cast assumes every holder came from OnCreateViewHolder below, which only creates
            // AlbumTagViewHolder.
            var thumbnailViewHolder = holder as AlbumTagViewHolder;
            thumbnailViewHolder.SetData(AulaMediaFileViewModels?.ElementAt(position));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The layout is inflated without attaching it, because the RecyclerView adds the
            // returned view itself.
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_fragment_media_tag, parent, false);
            return new AlbumTagViewHolder(view);
        }
    }
}
