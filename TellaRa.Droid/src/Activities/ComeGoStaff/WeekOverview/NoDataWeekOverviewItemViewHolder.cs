/*
 * Holder for the week overview's empty-state cell. It puts whatever label SetNoDataLabel receives
 * into the name text field of its layout.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
    public class NoDataWeekOverviewItemViewHolder : RecyclerView.ViewHolder
    {
        private TextView _profileNameTextField;

        public NoDataWeekOverviewItemViewHolder(View itemView) : base(itemView)
        {
            _profileNameTextField = itemView.FindViewById<TextView>(Resource.Id.name_text_field);
        }

        public void SetNoDataLabel(string label)
        {
            _profileNameTextField.Text = label;
        }
    }
}
