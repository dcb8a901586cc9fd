/*
 * Wraps the shared month view as the RecyclerView holder for section 0.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Views.CalendarMonthView;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    class EventMonthViewHolder : RecyclerView.ViewHolder
    {
        private CustomCalendarViewMonth _monthViewHolder;

        /// <summary>
        /// The holder's item view is the month view itself. No layout is inflated.
        /// </summary>
        public EventMonthViewHolder(CustomCalendarViewMonth view) : base(view)
        {
            _monthViewHolder = view;
        }
    }
}
