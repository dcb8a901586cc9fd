/*
 * Shows birthday groups by day in a recycler view and fetches them through BirthdayPageViewModel
 * each time the fragment resumes. Each load is tied to its own cancellation token source: OnPause
 * or a later OnResume cancels it. A cancelled load leaves the list and the spinner untouched.
 */
using System.Threading;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Calendar.MyCalendar;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Birthdays tab of the calendar: the coming week's birthdays, grouped by day, reloaded each
    /// time the tab is shown.
    /// </summary>
    public class BirthdayCalendarFragment : AulaBaseFragment
    {
        private readonly BirthdayPageViewModel _viewModel = new BirthdayPageViewModel();
        private readonly BirthdayCalendarAdapter _adapter = new BirthdayCalendarAdapter();
        /// <summary>
        /// Replaced on every resume; after the await only the token of the resume that started the
        /// load is checked.
        /// </summary>
        private CancellationTokenSource _loadCancellation;
        private View _pbLoading;

        public static BirthdayCalendarFragment GetInstance() => new BirthdayCalendarFragment();

        protected override string MainModuleType => "calendar";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_birthday_calendar, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _pbLoading = view.FindViewById(Resource.Id.pbLoading);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            recyclerView.SetAdapter(_adapter);
        }

        public override async void OnResume()
        {
            base.OnResume();
            // A newer load cancels the one still running, so only the last answer is shown.
            _loadCancellation?.Cancel();
            _loadCancellation = new CancellationTokenSource();
            var token = _loadCancellation.Token;

            _pbLoading.Visibility = ViewStates.Visible;
            await _viewModel.LoadDataFromApi(token);
            // After a cancel the spinner stays visible until a later load runs to the end.
            if (token.IsCancellationRequested)
            {
                return;
            }
            _pbLoading.Visibility = ViewStates.Gone;
            // The adapter gets the grouped data only when the load finished without being
            // cancelled.
            _adapter.UpdateData(_viewModel.GetBirthdayGroupsDay());
        }

        public override void OnPause()
        {
            // Cancelling before the pause means a load that returns while the fragment is paused
            // does not change its views.
            _loadCancellation?.Cancel();
            base.OnPause();
        }
    }
}
