/*
 * Plain RecyclerView holder that stores only the row view passed to it.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomViews.CommonViewHolders
{
    public class LoadingViewHolder : RecyclerView.ViewHolder
    {
        public LoadingViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
