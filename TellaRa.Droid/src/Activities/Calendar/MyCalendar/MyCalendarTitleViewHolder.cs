/*
 * Holds the title TextView of a birthday calendar section header, found once by id so the adapter
 * only sets its Text.
 */
namespace TellaRa.Droid.Activities.Calendar.MyCalendar
{
    using Android.Views;
    using Android.Widget;
    using AndroidX.RecyclerView.Widget;

    public class MyCalendarTitleViewHolder : RecyclerView.ViewHolder
    {
        public TextView BirthDayTitle;

        public MyCalendarTitleViewHolder(View view) : base(view)
        {
            BirthDayTitle = view.FindViewById<TextView>(Resource.Id.txtViewBirthDayTitle);
        }
    }
}
