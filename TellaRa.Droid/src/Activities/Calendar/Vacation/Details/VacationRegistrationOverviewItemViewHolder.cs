/*
 * Holds one vacation-day cell and finds its two text views and arrow image once. Taps are reported
 * through OnClick with the IndexPath from the last SetData. The adapter subscribes to OnClick and
 * hides the arrow after SetData for closed days.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    public class VacationRegistrationOverviewItemViewHolder : RecyclerView.ViewHolder
    {

        private TextView _tvRegistrationDate;
        private TextView _tvRegistrationOverviewText;
        private ImageView _imageForwardArrow;
        private IndexPath _index;

        public Action<IndexPath> OnClick;

        public VacationRegistrationOverviewItemViewHolder(View v) : base(v)
        {

            // Attached once per view rather than per bind; the handler reads _index at tap time.
            v.Click += View_Clicked;

            _tvRegistrationDate = v.FindViewById<TextView>(Resource.Id.tvWeekRegistrationDate);
            _tvRegistrationOverviewText = v.FindViewById<TextView>(Resource.Id.tvVacationDaysInWeekOverview);
            _imageForwardArrow = v.FindViewById<ImageView>(Resource.Id.imageForwardArrow);


        }

        private void View_Clicked(object sender, System.EventArgs e)
        {
            OnClick?.Invoke(_index);
        }

        public void SetData(string date, string dayOverviewText, IndexPath index)
        {
            _tvRegistrationDate.Text = date;
            _tvRegistrationOverviewText.Text = dayOverviewText;
            // Shown on every bind, so a holder recycled from a closed day shows it again.
            _imageForwardArrow.Visibility = ViewStates.Visible;
            // Stored so a tap reports this bind's section and row, not those of the row the
            // recycled view showed before.
            _index = index;
        }

        public void HideTheButton()
        {
            _imageForwardArrow.Visibility = ViewStates.Gone;
        }
    }
}
