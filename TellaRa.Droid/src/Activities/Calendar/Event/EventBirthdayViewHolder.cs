/*
 * Holds the views of a birthday row. The constructor sets the all-day label once because that
 * label is the same for every birthday. The adapter writes the title and the relation list
 * directly.
 */
using System;
using Android.Content.Res;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.RelationsView;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    internal class EventBirthdayViewHolder : RecyclerView.ViewHolder
    {
        public TextView TvCalendarAllDay;
        public TextView TvAllDayTitle;
        public RelationsView RelationListView;
        public EventPortraitViewModel Event { get; private set; }

        public EventBirthdayViewHolder(View view) : base(view)
        {
            // The three lookups use the IDs from the birthday row layout that the adapter
            // inflates.
            TvCalendarAllDay = view.FindViewById<TextView>(Resource.Id.tv_calendar_all_day);
            TvAllDayTitle = view.FindViewById<TextView>(Resource.Id.tv_all_day_title);
            RelationListView = view.FindViewById<RelationsView>(Resource.Id.rvRelation);

            TvCalendarAllDay.Text = EventTimeslotDisplayViewModel.AllDayLabelText;
            // Screen readers get the all-day label in lower case.
            TvCalendarAllDay.ContentDescription = (EventTimeslotDisplayViewModel.AllDayLabelText.ToLower());
        }
    }
}
