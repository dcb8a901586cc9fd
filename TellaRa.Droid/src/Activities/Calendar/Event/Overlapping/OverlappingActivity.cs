using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Overlapping;

namespace TellaRa.Droid.Activities.Calendar.Event.Overlapping
{
    /// <summary>
    /// Lists the events that overlap in one landscape cell; a tap opens the event's own detail
    /// screen. A detail screen that removes the event sets ShouldLeaveOverlappingDetails, and this
    /// list then closes when it is shown again.
    /// </summary>
    [Activity]
    public class OverlappingActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// These hold the handoff between GetIntentInstance and OnCreate; OnCreate leaves them set,
        /// so a recreated activity picks up the same view model.
        /// </summary>
        private static CalendarOverlappingEventsDetailsViewModel _viewModelStatic;
        private static long _groupIdStatic;

        private CalendarOverlappingEventsDetailsViewModel _viewModel;
        private long _groupId;

        /// <summary>
        /// Set by the detail screen, which gets this activity as overlappingActivity, and read in
        /// OnResume.
        /// </summary>
        public bool ShouldLeaveOverlappingDetails { get; set; }

        /// <summary>
        /// The view model travels through a static field, so call this right before StartActivity.
        /// </summary>
        public static Intent GetIntentInstance(Context context, CalendarOverlappingEventsDetailsViewModel viewModel, long groupId)
        {
            _viewModelStatic = viewModel;
            _groupIdStatic = groupId;
            return new Intent(context, typeof(OverlappingActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = _viewModelStatic;
            _groupId = _groupIdStatic;
            if (_viewModel == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_overlapping_events);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar).Text = _viewModel.PageTitle;
            toolbar.NavigationClick += (sender, e) => Finish();
            FindViewById<TextView>(Resource.Id.tvSubtitle).Text = _viewModel.FooterText;

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The rows are built once from the view model's list and are not rebuilt on return
            // from a detail screen.
            recyclerView.SetAdapter(new OverlappingEventsAdapter(_viewModel.OverlappingEvents.EventTimeslotDisplayViewModels, OnEventClicked));
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Checked each time the list is shown again, so a removed event is never left on
            // screen.
            if (ShouldLeaveOverlappingDetails)
            {
                Finish();
            }
        }

        private async void OnEventClicked(EventTimeslotDisplayViewModel displayViewModel)
        {
            // This activity is passed twice: as the context that opens the detail screen, and as
            // the list that screen may mark to close.
            await CalendarNavigationHelper.NavigateToEventDetails(displayViewModel, this, overlappingActivity: this);
        }

        private class OverlappingEventsAdapter : RecyclerView.Adapter
        {
            private readonly List<EventTimeslotDisplayViewModel> _events;
            private readonly System.Action<EventTimeslotDisplayViewModel> _onClick;

            public OverlappingEventsAdapter(List<EventTimeslotDisplayViewModel> events, System.Action<EventTimeslotDisplayViewModel> onClick)
            {
                _events = events;
                _onClick = onClick;
            }

            public override int ItemCount => _events.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.overlapping_event_row, parent, false);
                var holder = new RowViewHolder(view);
                // The click is wired once per holder, and the row is looked up by its position at
                // tap time, so a recycled holder opens the event it currently shows.
                view.Click += (sender, e) => _onClick(_events[holder.BindingAdapterPosition]);
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var row = (RowViewHolder)holder;
                var displayViewModel = _events[position];
                row.Title.Text = displayViewModel.EventTitle;
                row.Time.Text = $"{displayViewModel.StartTime} - {displayViewModel.EndTime}";
            }
        }

        private class RowViewHolder : RecyclerView.ViewHolder
        {
            public readonly TextView Title;
            public readonly TextView Time;

            public RowViewHolder(View view) : base(view)
            {
                Title = view.FindViewById<TextView>(Resource.Id.tvTitle);
                Time = view.FindViewById<TextView>(Resource.Id.tvDescription);
            }
        }
    }
}
