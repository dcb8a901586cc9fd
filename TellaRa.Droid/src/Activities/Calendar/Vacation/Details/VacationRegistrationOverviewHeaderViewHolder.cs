/*
 * Holds a week section header, finding its text view once in the constructor so each bind only
 * writes the week text.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    public class VacationRegistrationOverviewHeaderViewHolder : RecyclerView.ViewHolder
    {
        private TextView _weekText;

        public VacationRegistrationOverviewHeaderViewHolder(View v) : base(v)
        {
            _weekText = v.FindViewById<TextView>(Resource.Id.tvVacationWeekSectionHeader);
        }

        public void SetData(string weekString)
        {
            _weekText.Text = weekString;
        }
    }
}
