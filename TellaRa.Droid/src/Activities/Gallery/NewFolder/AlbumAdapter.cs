using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Gallery;

namespace TellaRa.Droid.Activities.Gallery.NewFolder
{
    /// <summary>
    /// The album grid of the gallery: each cell shows the album's thumbnails, its title, when and
    /// by whom it was made, and its notification badge. A tap is reported through
    /// OnViewAlbumAction.
    /// </summary>
    public class AlbumAdapter : RecyclerView.Adapter
    {
        private readonly Context _context;
        public Action<AlbumViewModel> OnViewAlbumAction;

        public AlbumAdapter(Context context, List<AlbumViewModel> albums)
        {
            _context = context;
            Albums = albums ?? new List<AlbumViewModel>();
        }

        public List<AlbumViewModel> Albums { get; }

        public override int ItemCount => Albums.Count;

        public void AddAlbums(IEnumerable<AlbumViewModel> albums)
        {
            var start = Albums.Count;
            Albums.AddRange(albums);
            NotifyItemRangeInserted(start, Albums.Count - start);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new AlbumViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.item_gallery_album, parent, false));
            holder.ItemView.Click += (_, _) =>
            {
                if (holder.Album != null)
                    OnViewAlbumAction?.Invoke(holder.Album);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => ((AlbumViewHolder)holder).SetData(_context, Albums[position]);

        /// <summary>
        /// The most thumbnails that fit the album's images: 1, 2, 4 or 6.
        /// </summary>
        private static AlbumThumbnail GetThumbnailLayout(int imageCount) => imageCount switch
        {
            >= 6 => AlbumThumbnail.Has6Images,
            >= 4 => AlbumThumbnail.Has4Images,
            >= 2 => AlbumThumbnail.Has2Images,
            _ => AlbumThumbnail.Has1Image
        };

        private static int ImageCount(AlbumThumbnail thumbnail) => thumbnail switch
        {
            AlbumThumbnail.Has6Images => 6,
            AlbumThumbnail.Has4Images => 4,
            AlbumThumbnail.Has2Images => 2,
            _ => 1
        };

        private class AlbumViewHolder : RecyclerView.ViewHolder
        {
            private readonly ImageView[] _thumbnails;
            private readonly TextView _titleTextView;
            private readonly TextView _creationTextView;
            private readonly TextView _badgeTextView;

            public AlbumViewHolder(View itemView) : base(itemView)
            {
                _thumbnails = new[]
                {
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_1),
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_2),
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_3),
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_4),
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_5),
                    itemView.FindViewById<ImageView>(Resource.Id.album_thumbnail_6)
                };
                _titleTextView = itemView.FindViewById<TextView>(Resource.Id.album_title);
                _creationTextView = itemView.FindViewById<TextView>(Resource.Id.album_creation_info);
                _badgeTextView = itemView.FindViewById<TextView>(Resource.Id.album_badge);
            }

            public AlbumViewModel Album { get; private set; }

            public void SetData(Context context, AlbumViewModel album)
            {
                Album = album;
                _titleTextView.Text = album.Title;
                _creationTextView.Text = album.CreationInfoString;
                _creationTextView.SetVisibility(!album.ShouldHideCreationLabel);
                _badgeTextView.Text = album.BadgeCount.ToString();
                _badgeTextView.SetVisibility(album.HasBadge);
                ItemView.ContentDescription = AlbumViewModel.AccessAlbum + " " + album.Title;

                var urls = album.ThumbnailsUrls ?? new List<string>();
                var shown = ImageCount(GetThumbnailLayout(urls.Count));
                for (var i = 0; i < _thumbnails.Length; i++)
                {
                    var visible = i < shown;
                    _thumbnails[i].SetVisibility(visible);
                    if (visible && i < urls.Count)
                        Glide.With(context).Load(urls[i]).Into(_thumbnails[i]);
                }
            }
        }
    }
}
