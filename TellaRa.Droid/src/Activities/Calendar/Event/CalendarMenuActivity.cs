/*
 * Builds the calendar filter screen from a CalendarMenuViewModel that the caller passes through a
 * static payload. OnCreate takes that payload and clears the static field. It then sets the fixed
 * texts and the switch and links whose visibility the view model decides, and wires the links to
 * calendar synchronisation and to access granting. OnResume fetches data once, then shows the sync
 * link or not and builds one check box per event type. Each change to the switch or a check box
 * updates the view model and at once reports the chosen event types and the only-my-events flag to
 * the payload's handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Calendar.CalendarSynchronisation;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Filter menu of the calendar: one check box per event type, the only-my-events switch for
    /// guardians, and the ways into calendar synchronisation and into granting others access to
    /// the calendar (employees). Every change is handed back at once
    /// through the payload's handler.
    /// </summary>
    [Activity]
    public class CalendarMenuActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// What the calendar hands to the menu: the menu view model with the current filters, and
        /// the handler that writes a changed filter back.
        /// </summary>
        public class CalendarMenuActivityTransferPayload
        {
            public CalendarMenuViewModel MenuViewModel { get; set; }
            public Action<CalendarMenuFilteringChangeModel> OnChosenEventTypesChangedHandler { get; set; }
        }

        /// <summary>
        /// Set by NewIntent and read once by OnCreate, which clears it so that a later launch
        /// cannot pick up a stale payload.
        /// </summary>
        private static CalendarMenuActivityTransferPayload _payloadStatic;

        private CalendarMenuActivityTransferPayload _payload;
        private CalendarMenuViewModel _menuViewModel;
        private LinearLayout _eventTypesContainer;
        private TextView _tvCalendarSync;
        /// <summary>
        /// Makes OnResume fetch and build the check box list only on the first resume, not each
        /// time the user comes back from synchronisation or access granting.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// The payload travels through a static field, so call this right before StartActivity.
        /// </summary>
        public static Intent NewIntent(Context context, CalendarMenuActivityTransferPayload payload)
        {
            _payloadStatic = payload;
            return new Intent(context, typeof(CalendarMenuActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Moving the payload into an instance field and clearing the static one gives it to
            // this instance only.
            _payload = _payloadStatic;
            _payloadStatic = null;
            _menuViewModel = _payload?.MenuViewModel;
            // With no view model, for example when the payload was already taken or never set,
            // there is nothing to show, so the activity closes.
            if (_menuViewModel == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_calendar_menu);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar).Text = CalendarMenuViewModel.Title;
            toolbar.NavigationClick += (sender, e) => Finish();

            FindViewById<TextView>(Resource.Id.calendarMenuFilterTitle).Text = CalendarMenuViewModel.FilterTextTitle;
            _eventTypesContainer = FindViewById<LinearLayout>(Resource.Id.calendarMenuEventTypes);

            var swOnlyMyEvents = FindViewById<Switch>(Resource.Id.calendarMenuOnlyMyEvents);
            swOnlyMyEvents.Text = CalendarMenuViewModel.SHOW_ONLY_MY_EVENTS_TEXT;
            swOnlyMyEvents.Checked = _menuViewModel.ShowOnlyMyEvents;
            // The switch's state is set even when it is hidden; only its visibility depends on the
            // view model.
            swOnlyMyEvents.Visibility = _menuViewModel.ShouldShowOnlyMyEvents ? ViewStates.Visible : ViewStates.Gone;
            // Checked was set above before this handler was attached, so the initial value is not
            // reported as a change.
            swOnlyMyEvents.CheckedChange += (sender, e) =>
            {
                _menuViewModel.ShowOnlyMyEvents = e.IsChecked;
                NotifyFilterChanged();
            };

            _tvCalendarSync = FindViewById<TextView>(Resource.Id.calendarMenuCalendarSync);
            _tvCalendarSync.Text = CalendarMenuViewModel.CalendarSyncText;
            // Hidden until OnResume's fetch shows whether synchronisation can be offered.
            _tvCalendarSync.Visibility = ViewStates.Gone;
            _tvCalendarSync.Click += (sender, e) => StartActivity(CalendarSynchronisationOverviewActivity.NewIntent(this));

            var tvGrantAccess = FindViewById<TextView>(Resource.Id.calendarMenuGrantAccess);
            tvGrantAccess.Text = CalendarMenuViewModel.GrantUsersControllTitle;
            tvGrantAccess.Visibility = _menuViewModel.ShowGrantAccessToCalendarCell ? ViewStates.Visible : ViewStates.Gone;
            tvGrantAccess.Click += (sender, e) => StartActivity(SelectOtherPeopleActivity.NewIntent(this));
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (_isLoaded)
            {
                return;
            }

            _isLoaded = true;
            // Both the sync link's visibility and the event type list are read after the fetch,
            // because they come from its result.
            await _menuViewModel.FetchData();
            _tvCalendarSync.Visibility = _menuViewModel.ShouldShowCalendarSync ? ViewStates.Visible : ViewStates.Gone;

            // Clearing first keeps the list from doubling if it is ever built again.
            _eventTypesContainer.RemoveAllViews();
            foreach (var eventType in _menuViewModel.EventTypeVMList)
            {
                // Checked is set in the initializer, before the handler exists, so building the
                // list reports nothing.
                var checkBox = new CheckBox(this) { Text = eventType.Text, Checked = eventType.IsSelected };
                checkBox.CheckedChange += (sender, e) =>
                {
                    // The entry is flagged first and then passed to UpdateChosenEventTypes, whose
                    // chosen set NotifyFilterChanged reads next.
                    eventType.IsSelected = e.IsChecked;
                    _menuViewModel.UpdateChosenEventTypes(eventType);
                    NotifyFilterChanged();
                };
                _eventTypesContainer.AddView(checkBox);
            }
        }

        private void NotifyFilterChanged()
        {
            // Sends the whole current filter, not just the change: the chosen types in the form
            // the API takes and the only-my-events flag.
            _payload.OnChosenEventTypesChangedHandler?.Invoke(new CalendarMenuFilteringChangeModel
            {
                ChosenTypes = _menuViewModel.ChosenEventTypesViewModel.GetChosenEventTypesForApi(),
                ShowOnlyMyEvents = _menuViewModel.ShowOnlyMyEvents,
            });
        }
    }
}
