/*
 * Shows the respond profiles grouped by timeslot response type and reports the participant the
 * user picks through a static callback. NewIntent puts the profile dictionary and timeslot view
 * model in static properties instead of intent extras. OnCreate copies them into instance fields,
 * dropping empty groups, then clears the statics. If either static is missing, the activity closes
 * at once. A tap in the adapter goes to OnParticipantSelected, which invokes OnResponseSelected,
 * sets it to null and finishes, so the caller must assign the handler before the user selects
 * someone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using static TellaRa.Droid.Utils.DeviceUtils;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    [Activity(
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout,
    WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden,
    Exported = false,
    Theme = "@style/AulaDetailsPageMaterialTheme")]
    public class RespondConversationMeetingParticipantSelectionActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Taken from ViewModelStatic in OnCreate; its StartEndTimeWithPrefixString becomes the
        /// toolbar title.
        /// </summary>
        private TimeslotViewModel.TimeSlotIndexViewModel _timeSlotIndexViewModel;
        /// <summary>
        /// Assigned by the opening screen and invoked once per selection, then reset to null, so
        /// each launch needs the handler assigned again.
        /// </summary>
        public static Action<TimeslotResponseType, EventProfile.EventProfileDetails> OnResponseSelected;

        // Views ----------
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private RecyclerView _tableView;


        // Data -----------
        public static TimeslotViewModel.TimeSlotIndexViewModel ViewModelStatic { get; set; }
        /// <summary>
        /// Handoff slot filled by NewIntent and emptied by the next OnCreate; it holds data for one
        /// upcoming instance only.
        /// </summary>
        public static Dictionary<TimeslotResponseType, List<EventProfile.EventProfileDetails>> DataStatic { get; set; }

        /// <summary>
        /// Filtered copy of DataStatic: a key whose list is null or empty is dropped, so a map with
        /// one filled and one empty list keeps only the filled key.
        /// </summary>
        private Dictionary<TimeslotResponseType, List<EventProfile.EventProfileDetails>> _data;
        private CustomViews.OutOfBoundCatchingLinearLayoutManager _layoutManager;


        // Lifecycles
        public static Intent NewIntent(Context context,
            TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndexViewModel,
            Dictionary<TimeslotResponseType, List<EventProfile.EventProfileDetails>> respondProfiles)
        {
            // The intent carries only the target class; the data travels through the two static
            // properties set next.
            var intent = new Intent(context, typeof(RespondConversationMeetingParticipantSelectionActivity));
            DataStatic = respondProfiles;
            ViewModelStatic = timeSlotIndexViewModel;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when the base class reports the IsDestroyed state for this bundle.
            if (State(savedInstanceState) == AppState.IsDestroyed)
                return;


            // The statics are unset if NewIntent was never called or an earlier OnCreate already
            // consumed them; with nothing to list, the activity closes.
            if (DataStatic == null || ViewModelStatic == null)
            {
                Finish();
                return;
            }
            _data = DataStatic
                .Where(data => data.Value != null && data.Value.Any())
                .ToDictionary(pair => pair.Key, pair => pair.Value);
            _timeSlotIndexViewModel = ViewModelStatic;
            // Clearing the statics keeps a later launch from reusing this data; a recreated
            // instance then finishes at the null check above.
            DataStatic = null;
            ViewModelStatic = null;


            // The layout must be set before CreateViews looks up ids in it.
            SetContentView(Resource.Layout.activity_respond_conversation_meeting_participant_selection);

            // Order matters: CreateToolbar uses the _toolbar found by CreateViews and the view
            // model copied above.
            CreateViews();
            CreateToolbar();
            CreateTableView();
        }

        private void CreateViews()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            
        }


        private void CreateToolbar()
        {
            _toolbar.SetBackgroundResource(Resource.Color.pink600);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            var tvTitleToolbar = (TextView)_toolbar.FindViewById(Resource.Id.settings_activity_toolbar_title);
            tvTitleToolbar.Text = _timeSlotIndexViewModel.StartEndTimeWithPrefixString;
        }


        private void CreateTableView()
        {
            _tableView = FindViewById<RecyclerView>(Resource.Id.tableVw);
            // The adapter receives the filtered copy, so groups with no profiles are never shown.
            var adapter = new MeetingParticipantSelectAdapter(_data);
            _layoutManager = new CustomViews.OutOfBoundCatchingLinearLayoutManager(this);
            _tableView?.SetLayoutManager(_layoutManager);
            _tableView?.SetAdapter(adapter);

            // Removing before adding keeps OnParticipantSelected attached only once.
            adapter.OnResponseSelected -= OnParticipantSelected;
            adapter.OnResponseSelected += OnParticipantSelected;
        }

        private void OnParticipantSelected(TimeslotResponseType type, EventProfile.EventProfileDetails details)
        {
            // Forwards the choice to the static callback, if any, and clears it so a later
            // instance cannot reach a stale handler.
            OnResponseSelected?.Invoke(type, details);
            ResetOnRespondHandler();
            Finish();
        }

        /// <summary>
        /// Public so the opening screen can also drop its handler, for example when the user leaves
        /// without choosing.
        /// </summary>
        public static void ResetOnRespondHandler() => OnResponseSelected = null;


    }
}
