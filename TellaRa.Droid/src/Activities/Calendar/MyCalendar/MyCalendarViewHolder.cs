/*
 * Holds the two TextViews of a birthday row, the name text and the extra-info text, found once by
 * id so binding only sets their Text.
 */
namespace TellaRa.Droid.Activities.Calendar.MyCalendar
{
    using Android.Views;
    using Android.Widget;
    using AndroidX.RecyclerView.Widget;

    public class MyCalendarViewHolder : RecyclerView.ViewHolder
    {
        public TextView ProfileName;
        public TextView ExtraInfo;

        public MyCalendarViewHolder(View view) : base(view)
        {
            ProfileName = view.FindViewById<TextView>(Resource.Id.birthday_profile_name);
            ExtraInfo = view.FindViewById<TextView>(Resource.Id.birthday_extra_info);
        }
    }
}
