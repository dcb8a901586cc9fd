/*
 * Holds one strip item's media control and turns a tap on the item view into a call to the
 * listener with the holder's position at tap time.
 */
using System;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class MediaViewHolder : RecyclerView.ViewHolder
    {
        public AulaMediaControl MediaControl;

        public MediaViewHolder(View view, Action<int> listener) : base(view)
        {
            MediaControl = view.FindViewById<AulaMediaControl>(Resource.Id.aulaMediaControl);

            view.Click += (s, e) => listener(Position);
        }
    }
}
