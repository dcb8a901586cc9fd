/*
 * Row holder that shows one vacation registration name and reports that registration's id when the
 * row is tapped.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.DTOs.Calendar.Vacation;

namespace TellaRa.Droid.Activities.Calendar.Vacation
{
    public class VacationRegistrationItemViewHolder : RecyclerView.ViewHolder
    {
        public VacationRegistrationItemViewHolder(View v) : base(v)
        {
            // The click handler is attached once per view. SetData refreshes _id, so a recycled
            // row reports the item it currently shows.
            v.Click += View_Clicked;
            _tvRegistrationName = v.FindViewById<TextView>(Resource.Id.tvRegistrationName);
        }
        
        TextView _tvRegistrationName;
        /// <summary>
        /// Stays 0 until SetData is called.
        /// </summary>
        long _id;

        public Action<long> OnClick;

        private void View_Clicked(object sender, EventArgs e)
        {
            OnClick?.Invoke(_id);
        }

        public void SetData(string name, long id)
        {
            _tvRegistrationName.Text = name;
            _id = id;
        }
    }
}
