/*
 * Holds the single text view of a plain-text row in the notification settings list, looked up once
 * from its RelativeLayout item view.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public class NotificationSettingsRegularTextViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextView { get; set; }

        public NotificationSettingsRegularTextViewHolder(RelativeLayout itemView) : base(itemView)
        {
            TextView = itemView.FindViewById<TextView>(Resource.Id.RegularText);
        }
    }   
}
