using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// A row with nothing to bind: spacers and separators of a list.
    /// </summary>
    public class EmptyViewHolder : RecyclerView.ViewHolder
    {
        public EmptyViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
