using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar.Vacation;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    /// <summary>
    /// One day of a vacation registration as seen by staff: the children who are coming, who are
    /// not coming and who have not answered yet, each under its section header. The day is fetched
    /// again on every resume, so answers given meanwhile show up.
    /// </summary>
    [Activity]
    public class VacationRegistrationOverviewDayActivity : AulaBaseAppCompatActivity
    {
        private static VacationDayViewModel _vacationDayStatic;
        private static EmployeeVacationRegistrationOverviewViewModel _overviewViewModelStatic;

        private VacationDayViewModel _vacationDay;
        private EmployeeVacationRegistrationOverviewViewModel _overviewViewModel;
        private readonly DayChildrenAdapter _adapter = new DayChildrenAdapter();
        private TextView _tvTitle;
        private bool _isFirstResume = true;

        /// <summary>
        /// Both view models travel through static fields, so call this right before StartActivity.
        /// </summary>
        public static Intent NewIntent(Context context, VacationDayViewModel vacationDay, EmployeeVacationRegistrationOverviewViewModel overviewViewModel)
        {
            _vacationDayStatic = vacationDay;
            _overviewViewModelStatic = overviewViewModel;
            return new Intent(context, typeof(VacationRegistrationOverviewDayActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _vacationDay = _vacationDayStatic;
            _overviewViewModel = _overviewViewModelStatic;
            if (_vacationDay == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_vacation_registration_overview_day);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _tvTitle = toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar);
            toolbar.NavigationClick += (sender, e) => Finish();

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.SetAdapter(_adapter);
            Bind();
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (_isFirstResume || _overviewViewModel == null)
            {
                _isFirstResume = false;
                return;
            }

            _vacationDay = await _overviewViewModel.GetUpdatedWeekData(_vacationDay.Date);
            Bind();
        }

        private void Bind()
        {
            _tvTitle.Text = _vacationDay.ShownDate;
            _adapter.Update(_vacationDay.CreateTableHandlerViewModel());
        }

        /// <summary>
        /// Flattens the three sections into one list: a header row, then one row per child.
        /// </summary>
        private class DayChildrenAdapter : RecyclerView.Adapter
        {
            private const int HeaderViewType = 0;
            private const int ChildViewType = 1;
            private readonly List<(string Header, string ChildName, long Id)> _rows = new List<(string, string, long)>();

            public override int ItemCount => _rows.Count;

            public void Update(VacationRegistrationDayChildTableHandlerViewModel tableHandler)
            {
                _rows.Clear();
                for (var section = 0; section < tableHandler.SectionCount; section++)
                {
                    _rows.Add((tableHandler.GetHeaderText(section), null, 0));
                    foreach (var child in tableHandler.GetRows(section))
                    {
                        _rows.Add((null, child.Child?.Name, child.VacationRegistrationResponseId));
                    }
                }
                NotifyDataSetChanged();
            }

            public override int GetItemViewType(int position) => _rows[position].Header != null ? HeaderViewType : ChildViewType;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var inflater = LayoutInflater.From(parent.Context);
                return viewType == HeaderViewType
                    ? new VacationRegistrationOverviewHeaderViewHolder(inflater.Inflate(Resource.Layout.fragment_my_vacation_week_section_header, parent, false))
                    : new VacationRegistrationItemViewHolder(inflater.Inflate(Resource.Layout.vacation_regist_overview_item, parent, false));
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var row = _rows[position];
                if (holder is VacationRegistrationOverviewHeaderViewHolder header)
                {
                    header.SetData(row.Header);
                }
                else if (holder is VacationRegistrationItemViewHolder child)
                {
                    child.SetData(row.ChildName, row.Id);
                }
            }
        }
    }
}
