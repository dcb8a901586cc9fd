/*
 * Shows the media held in the album detail view model's SelectedMedia as a RecyclerView list. The
 * constructor copies those values into the Data array once. Each row is a MediaViewHolder inflated
 * from view_holder_media, and binding fills it with the title, the tag relation images and the
 * view model. EditData wraps every entry of Data in a new AulaEditionMediaFileViewModel.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Album.Adapters;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common;
using TellaRa.Utils;
using Button = Android.Widget.Button;


namespace TellaRa.Droid.Activities.Gallery.Adapters
{
    public class AlbumSelectedAdapter : RecyclerView.Adapter
    {
        private AlbumDetailPageViewModel _albumDetailPageViewModel;
        
        public AulaMediaResultViewModel[] Data { get; private set; }
        
        /// <summary>
        /// Builds a fresh list each time it is read, so two reads return different wrapper objects
        /// for the same entries.
        /// </summary>
        public List<AulaEditionMediaFileViewModel> EditData =>
            Data.Select(data => new AulaEditionMediaFileViewModel(data)).ToList();

        public AlbumSelectedAdapter(AlbumDetailPageViewModel albumDetailPageViewModel)
        {
            _albumDetailPageViewModel = albumDetailPageViewModel;
            // Data is filled once here; ItemCount reads its length, so later selection changes
            // are not listed.
            Data = _albumDetailPageViewModel.SelectedMedia.Select(media => media.Value).ToArray();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var data = Data[position];
            if (holder is not MediaViewHolder mediaHolder) return;
            mediaHolder.IgnoreSelection = true;
            mediaHolder.MediaTitle.Text = string.IsNullOrEmpty(data.Title) ? " " : data.Title;
            // Tag images are handed to the relation image view with the value 3. When the row has
            // no tag list, the view is hidden instead.
            if (data.TagsRelationImageModels != null)
            {
                mediaHolder.RelationImage.SetData(data.TagsRelationImageModels, 3);	
            }
            else
            {
                mediaHolder.RelationImage.Visibility = ViewStates.Gone;
            }
            // The as cast yields null whenever the view model is not an
            // AlbumDetailPageNavigatedFromAlbumViewModel, so SetData may receive null here.
            mediaHolder.SetData(_albumDetailPageViewModel as AlbumDetailPageNavigatedFromAlbumViewModel, position, Data[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The null-conditional call leaves view null if LayoutInflater.From returns null. The
            // holder is then created without a view.
            var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.view_holder_media, parent, false);
            return new MediaViewHolder(this, view, null);
        }

        /// <summary>
        /// Returns 0 when Data is null.
        /// </summary>
        public override int ItemCount => Data?.Length ?? 0;
    }
}
