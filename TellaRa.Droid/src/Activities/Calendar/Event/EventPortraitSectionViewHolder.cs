/*
 * Holds a date section header's title and its no-events label, which the adapter fills in
 * directly.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums.Calendar;
using TellaRa.Services;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    public class EventPortraitSectionViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextViewTitle;
        public TextView TextViewTitleNoEvent;

        public EventPortraitSectionViewHolder(View view) : base(view)
        {
            // The title and the no-events label are looked up by their IDs in the section header
            // layout.
            TextViewTitle = view.FindViewById<TextView>(Resource.Id.tv_month);
            TextViewTitleNoEvent = view.FindViewById<TextView>(Resource.Id.tv_month_no_event);
        }

        public EventViewDateSectionPortraitViewModel Data { get; private set; }

        /// <summary>
        /// Only stores the section data. The adapter in this document does not call it.
        /// </summary>
        public void BindData(EventViewDateSectionPortraitViewModel data)
        {
            this.Data = data;
        }
    }
}
