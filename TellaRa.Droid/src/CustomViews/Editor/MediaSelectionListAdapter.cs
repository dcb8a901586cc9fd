/*
 * Adapts a list of editor media files to a RecyclerView, binding each entry to a
 * MediaSelectionListViewHolder. Taps on a row or its delete area report the row's current index
 * through OnSelectMedia or OnDeleteMedia.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class MediaSelectionListAdapter : RecyclerView.Adapter
    {
        public Action<int> OnSelectMedia;
        public Action<int> OnDeleteMedia;
        public List<AulaEditionMediaFileViewModel> AulaMediaFileViewModels;
        public bool AllowToDelete { get; set; } = true;

        public MediaSelectionListAdapter(List<AulaEditionMediaFileViewModel> aulaMediaFileViewModels)
        {
            AulaMediaFileViewModels = aulaMediaFileViewModels;
        }

        public override int ItemCount
        {
            get
            {
                // A null list shows as an empty list.
                if (AulaMediaFileViewModels == null)
                {
                    return 0;
                }

                return AulaMediaFileViewModels.Count;
            }
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MediaSelectionListViewHolder)holder;
            viewHolder.SetData(AulaMediaFileViewModels[position]);
            // When deleting is not allowed, the delete area is hidden.
            if (!AllowToDelete)
            {
                viewHolder.DeleteLayout.Visibility = ViewStates.Gone;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.media_selection_Item, parent, false);
            var vh = new MediaSelectionListViewHolder(view);

            // The index is looked up when the tap happens, from the model the holder last bound,
            // so reused holders report the current position; IndexOf gives -1 if that model is no
            // longer in the list.
            vh.DeleteLayout.Click += (s, e) => { OnDeleteMedia?.Invoke(AulaMediaFileViewModels.IndexOf(vh.AulaMediaFileViewModel)); };
            view.Click += (s, e) => { OnSelectMedia?.Invoke(AulaMediaFileViewModels.IndexOf(vh.AulaMediaFileViewModel)); };

            return vh;
        }
    }
}
