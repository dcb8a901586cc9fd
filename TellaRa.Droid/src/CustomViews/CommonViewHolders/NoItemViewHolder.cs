/*
 * Builds an empty-list row: Create inflates LayoutNoItemsItemView without attaching it, and the
 * holder keeps the row's text view so callers can set the message.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomViews.CommonViewHolders
{
    public class NoItemViewHolder : RecyclerView.ViewHolder
    {
        public static NoItemViewHolder Create(Context context, ViewGroup viewGroup)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.LayoutNoItemsItemView, viewGroup, false);

            return new NoItemViewHolder(view);
        }

        /// <summary>
        /// Runtime wrapper constructor; TextView stays null on this path.
        /// </summary>
        public NoItemViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NoItemViewHolder(View itemView) : base(itemView)
        {
            TextView = itemView.FindViewById<TextView>(Resource.Id.LayoutNoItemsItemView_textView);
        }

        /// <summary>
        /// Read-only and set once, in the view constructor.
        /// </summary>
        public TextView TextView { get; }
    }
}
