/*
 * Shows a single-choice list of status types and reports the one the user taps. A caller builds
 * the launch intent with NewIntent, which parks the list in a static field. OnCreate takes that
 * list once, clears the static field, and closes at once if nothing was parked. The list opens
 * scrolled to the first item marked selected. A tap stores the chosen item in the static
 * SelectedActivity, sets an OK result with an empty intent and finishes, so the caller reads the
 * choice from that static field rather than from the result data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using I18NPortable;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    [Activity(Theme = "@style/AulaFormLightBackgroundAppCompatTheme", Exported = false, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class ComeGoStatusTypeActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Instance copy of the handed-over list; the adapter is built from this same list, so tap
        /// positions index straight into it.
        /// </summary>
        private List<BaseActivityTypeViewModel> _statusTypes;
        /// <summary>
        /// Hand-off slot written by NewIntent and emptied in OnCreate; it holds one list at a time,
        /// so a second NewIntent before the first launch reads it replaces the earlier list.
        /// </summary>
        private static List<BaseActivityTypeViewModel> StaticStatusTypes;
        /// <summary>
        /// The item last tapped; nothing here resets it, so a caller still sees the previous choice
        /// if the user leaves without tapping.
        /// </summary>
        public static BaseActivityTypeViewModel SelectedActivity;

        private ProgressBar _progressBar;

        private Toolbar _toolbar;

        ListView _lvStatusType;
        TextView _tvChooseStatusTypeHeader;

        ComeGoStatusPickerListAdapter _adapter;

        /// <summary>
        /// Only builds the intent and parks the list; the caller must start it, and the Result.Ok
        /// set on a tap reaches the caller only if it was started for a result.
        /// </summary>
        public static Intent NewIntent(Context context, List<BaseActivityTypeViewModel> statusTypes)
        {
            var intent = new Intent(context, typeof(ComeGoStatusTypeActivity));
            StaticStatusTypes = statusTypes;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before touching the hand-off slot, so a parked list stays in
            // StaticStatusTypes for a later OnCreate.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            _statusTypes = StaticStatusTypes;
            StaticStatusTypes = null;
            // Null when OnCreate runs without a list waiting, such as a second OnCreate after the
            // list was already taken; the picker then closes without a result.
            if (_statusTypes == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.ComeGoStatusTypePicker_ChooseActivityLayout);

            _toolbar = FindViewById<Toolbar>(Resource.Id.ComeGo_StatusTypePicker_Toolbar);

            _lvStatusType = FindViewById<ListView>(Resource.Id.ComeGoStatusTypePicker_ActivityTypeList);
            _tvChooseStatusTypeHeader = FindViewById<TextView>(Resource.Id.ComeGoStatusTypePicker_chooseActivityTypeHeader);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.ComeGoStatusTypePicker_ProgressBar);

            _tvChooseStatusTypeHeader?.SetVisibility(true);

            _tvChooseStatusTypeHeader.Text = "COME_GO_ACTIVITY_TYPE_PICKER_HEADER".Translate();

            _adapter = new ComeGoStatusPickerListAdapter(_statusTypes);

            _lvStatusType.Adapter = _adapter;
            // IndexOf of the FirstOrDefault match gives the first selected item's position, or -1
            // when nothing matches. For example, items [A, B(selected), C] give 1.
            var selectedStatusIndex = _statusTypes.IndexOf(_statusTypes.FirstOrDefault(st => st.IsSelected == true));
            // With no selected item (-1), the list falls back to the top row.
            _lvStatusType.SetSelection(selectedStatusIndex != -1 ? selectedStatusIndex : 0);
            _lvStatusType.ChoiceMode = ChoiceMode.Single;
            _lvStatusType.ItemClick += ListViewStatusType_ItemClick;
        }

        private void CreateToolbar()
        {
            //Set toolbar for activity
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            TextView titleView = _toolbar.FindViewById<TextView>(Resource.Id.ComeGo_StatusTypePicker_TitleText);
            titleView.Text = "CALENDAR_LABEL_EVENT_TYPE".Translate();
        }

        private void ListViewStatusType_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent();
            // ElementAt uses the tapped row's position on _statusTypes, which has the adapter's
            // order because the adapter was built from that list.
            SelectedActivity = _statusTypes.ElementAt(e.Position);

            _lvStatusType.SetSelection(e.Position);
            // The result intent carries no extras; the choice travels only through
            // SelectedActivity.
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
