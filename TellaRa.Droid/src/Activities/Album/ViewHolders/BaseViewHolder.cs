/*
 * The abstract base for grid cell holders. Each subclass binds one media item together with a
 * MediaCellType that decides how the cell looks and behaves.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Gallery;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.Activities.Album.ViewHolders
{
    public abstract class BaseViewHolder : RecyclerView.ViewHolder
    {
        protected BaseViewHolder(View view) : base(view)
        {
        }

        public abstract void SetData(AulaEditionMediaFileViewModel aulaMediaFileViewModel, MediaCellType cellType);
    }
}
