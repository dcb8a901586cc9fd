/*
 * Shows each configuration item of the overview view model as a row and passes row clicks on as
 * OnItemClick with the clicked item's view model. The adapter keeps no copy of the items.
 * ItemCount and OnBindViewHolder read the view model's ConfigurationItems list each time, so the
 * list must be in its final state whenever the RecyclerView asks for rows.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Calendar.CalendarSynchronization;
using TellaRa.Droid.Utils;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;
using System;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
    public class CalendarSynchronisationOverviewAdapter : RecyclerView.Adapter
    {
        private Context context;
        private CalendarSynchronisationOverviewViewModel _calendarSynchronisationOverviewViewModel;
        
        public event Action<CalendarSynchronisationConfigurationItemViewModel> OnItemClick;
        public CalendarSynchronisationOverviewAdapter(CalendarSynchronisationOverviewViewModel calendarSynchronisationOverviewViewModel)
        {
            _calendarSynchronisationOverviewViewModel = calendarSynchronisationOverviewViewModel;
        }
        public override int ItemCount
        {
            get
            {
                // Read live from the view model, so the count always matches the list that
                // OnBindViewHolder indexes into.
                return _calendarSynchronisationOverviewViewModel.ConfigurationItems.Count;
            }
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            (holder as RecyclerViewHolder).SetData(_calendarSynchronisationOverviewViewModel.ConfigurationItems[position]);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            context = parent.Context;
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_synchronizable_calendar_user, parent, false);
            var vh = new RecyclerViewHolder(itemView);
            // The lambda reads vh.ViewModel when the click happens, not when the row is created. A
            // recycled row therefore reports the item it was last bound to through SetData.
            itemView.Click += (object obj, EventArgs sender) => OnClick(vh.ViewModel);
            return vh;
        }

        private void OnClick(CalendarSynchronisationConfigurationItemViewModel viewModel)
        {
            // With no subscriber the click is ignored. The overview subscribes right after
            // creating the adapter.
            OnItemClick?.Invoke(viewModel);
        }
    }
}
