using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.ImportantDate
{
    /// <summary>
    /// Important dates tab of the calendar: the next ten important events of the coming three
    /// months, or the empty-state text when there are none.
    /// </summary>
    public class ImportantDateFragment : AulaBaseFragment
    {
        private readonly ImportantDatesPageViewModel _viewModel = new ImportantDatesPageViewModel();
        private readonly ImportantDatesAdapter _adapter = new ImportantDatesAdapter();
        private View _pbLoading;
        private TextView _tvNoData;

        public static ImportantDateFragment GetInstance() => new ImportantDateFragment();

        protected override string MainModuleType => "calendar";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_important_dates, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _pbLoading = view.FindViewById(Resource.Id.pbLoading);
            _tvNoData = view.FindViewById<TextView>(Resource.Id.tvNoData);
            _tvNoData.Text = ImportantDatesPageViewModel.NO_DATA_TEXT;
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            recyclerView.SetAdapter(_adapter);
        }

        public override async void OnResume()
        {
            base.OnResume();
            _pbLoading.Visibility = ViewStates.Visible;
            var importantDates = await _viewModel.FetchImportantDates();
            _pbLoading.Visibility = ViewStates.Gone;
            _adapter.UpdateData(importantDates);
            _tvNoData.Visibility = importantDates.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private class ImportantDatesAdapter : RecyclerView.Adapter
        {
            private List<ImportantDatesViewModel> _data = new List<ImportantDatesViewModel>();

            public override int ItemCount => _data.Count;

            public void UpdateData(List<ImportantDatesViewModel> data)
            {
                _data = data;
                NotifyDataSetChanged();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                return new ImportantDateViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.important_date_cell, parent, false));
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var cell = (ImportantDateViewHolder)holder;
                var importantDate = _data[position];
                cell.DateNumber.Text = importantDate.DateNumber.ToString();
                cell.DateMonth.Text = importantDate.DateMonth;
                cell.Title.Text = importantDate.EventTitle;
                cell.Time.Text = importantDate.EventClock;
                cell.ItemView.ContentDescription = importantDate.AccessibilityString;
            }
        }

        private class ImportantDateViewHolder : RecyclerView.ViewHolder
        {
            public readonly TextView DateNumber;
            public readonly TextView DateMonth;
            public readonly TextView Title;
            public readonly TextView Time;

            public ImportantDateViewHolder(View view) : base(view)
            {
                DateNumber = view.FindViewById<TextView>(Resource.Id.tvDateNumber);
                DateMonth = view.FindViewById<TextView>(Resource.Id.tvDateMonth);
                Title = view.FindViewById<TextView>(Resource.Id.tvTitle);
                Time = view.FindViewById<TextView>(Resource.Id.tvDescription);
            }
        }
    }
}
