/*
 * Lets staff edit one child's day from the week overview. NewIntent stores the date, the child's
 * activity and the institution code in a static tuple; OnCreate builds the controls, takes and
 * clears the tuple and creates the view model with this activity as its presenter. Through the
 * presenter methods the view model shows or hides the progress bar, has SetupData fill every
 * control, pulls the entered values back through BindVacationData or BindUpdateData, and closes
 * the page through SaveVacation or SaveTimes. The vacation switch chooses between the vacation
 * section and the times section, and ShowSections sets what is visible from the view model and the
 * switches.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.EditTimes;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview.EditTimes
{
    /// <summary>
    /// Staff edit one child's coming day from the week overview: either a vacation, or the pick-up
    /// type with arrival and departure times, a spare time activity and the day's remark.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
    public class ComeGoEmployeeWeekViewEditTimesActivity : AulaBaseAppCompatActivity, IComeGoEmployeeEditTimesInterface
    {
        /// <summary>
        /// Handed from NewIntent to OnCreate, since they are not put into the Intent.
        /// </summary>
        private static (DateTime Date, EmployeeWeekOverviewChildActivitiesDto Activity, string InstitutionCode)? _argumentsStatic;

        /// <summary>
        /// Created at the end of OnCreate, after all the handlers that use it are attached.
        /// </summary>
        private ComeGoEmployeeEditTimesViewModel _viewModel;
        private View _progressBar;
        private Switch _vacationSwitch;
        private View _vacationContainer;
        private DateTimePickerLabelEditor _vacationStartPicker;
        private DateTimePickerLabelEditor _vacationEndPicker;
        private EditText _vacationRemark;
        private View _timesContainer;
        private RadioGroup _activityTypeGroup;
        private DateTimePickerLabelEditor _arrivalPicker;
        private DateTimePickerLabelEditor _departurePicker;
        private DateTimePickerLabelEditor _departureToPicker;
        private EditText _exitWithInput;
        private Switch _spareTimeSwitch;
        private DateTimePickerLabelEditor _spareTimeStartPicker;
        private DateTimePickerLabelEditor _spareTimeEndPicker;
        private EditText _spareTimeRemark;
        private EditText _dailyRemark;

        public static Intent NewIntent(Context context, DateTime date, EmployeeWeekOverviewChildActivitiesDto activity, string institutionCode)
        {
            _argumentsStatic = (date, activity, institutionCode);
            return new Intent(context, typeof(ComeGoEmployeeWeekViewEditTimesActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ComeGoEmployeeWeekViewEditTimesActivity);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            toolbar.FindViewById<TextView>(Resource.Id.toolbarTitle).Text = ComeGoEmployeeEditTimesViewModel.PAGE_TITLE;
            var saveButton = toolbar.FindViewById<TextView>(Resource.Id.toolbarRightButton);
            saveButton.Text = ComeGoEmployeeEditTimesViewModel.SAVE_BUTTON_TEXT;
            // The vacation switch state in the view model decides whether the vacation or the
            // times are saved.
            saveButton.Click += async (sender, args) =>
            {
                if (_viewModel.IsOnVacation)
                    await _viewModel.UpdateVacation();
                else
                    await _viewModel.UpdateTimes();
            };

            _progressBar = FindViewById(Resource.Id.edit_times_progress);
            _vacationSwitch = FindViewById<Switch>(Resource.Id.edit_times_vacation_switch);
            _vacationContainer = FindViewById(Resource.Id.edit_times_vacation_container);
            _vacationStartPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_vacation_start);
            _vacationEndPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_vacation_end);
            _vacationRemark = FindViewById<EditText>(Resource.Id.edit_times_vacation_remark);
            _timesContainer = FindViewById(Resource.Id.edit_times_times_container);
            _activityTypeGroup = FindViewById<RadioGroup>(Resource.Id.edit_times_activity_types);
            _arrivalPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_arrival);
            _departurePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_departure);
            _departureToPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_departure_to);
            _exitWithInput = FindViewById<EditText>(Resource.Id.edit_times_exit_with);
            _spareTimeSwitch = FindViewById<Switch>(Resource.Id.edit_times_spare_time_switch);
            _spareTimeStartPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_spare_time_start);
            _spareTimeEndPicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.edit_times_spare_time_end);
            _spareTimeRemark = FindViewById<EditText>(Resource.Id.edit_times_spare_time_remark);
            _dailyRemark = FindViewById<EditText>(Resource.Id.edit_times_daily_remark);
            FindViewById<TextView>(Resource.Id.edit_times_vacation_label).Text = ComeGoEmployeeEditTimesViewModel.VACATION_LABEL;
            FindViewById<TextView>(Resource.Id.edit_times_activity_type_label).Text = ComeGoEmployeeEditTimesViewModel.TEXT_ACTIVITY_PICKER_LABEL;
            FindViewById<TextView>(Resource.Id.edit_times_daily_remark_label).Text = ComeGoEmployeeEditTimesViewModel.DAILY_REMARK;
            _spareTimeSwitch.Text = ComeGoEmployeeEditTimesViewModel.SPARE_TIME_SWITCH_TITLE;

            // Vacation start and end are dates; arrival, departure and spare time are times of
            // day.
            _vacationStartPicker.PickerType = _vacationEndPicker.PickerType = DateTimePickerType.Date;
            _arrivalPicker.PickerType = _departurePicker.PickerType = _departureToPicker.PickerType = DateTimePickerType.Time;
            _spareTimeStartPicker.PickerType = _spareTimeEndPicker.PickerType = DateTimePickerType.Time;

            // The switch writes IsOnVacation and then redraws, so only one of the vacation and
            // times sections is visible.
            _vacationSwitch.CheckedChange += (sender, args) =>
            {
                _viewModel.IsOnVacation = args.IsChecked;
                ShowSections();
            };
            // The spare time switch changes only the visibility here; its state is read in
            // BindUpdateData when saving.
            _spareTimeSwitch.CheckedChange += (sender, args) => ShowSections();

            // Throws when the activity is recreated without NewIntent having set the arguments.
            var arguments = _argumentsStatic.Value;
            _argumentsStatic = null;
            FindViewById<TextView>(Resource.Id.edit_times_child_name).Text = arguments.Activity.Child.Name;
            // The view model fetches the day's template at once and calls SetupData when done.
            _viewModel = new ComeGoEmployeeEditTimesViewModel(arguments.Date, arguments.Activity, arguments.InstitutionCode, this);
        }

        /// <summary>
        /// Marshalled to the main thread, since the view model may call these from a background
        /// thread.
        /// </summary>
        public void StartLoading() => ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Visible);

        public void StopLoading() => ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Gone);

        public void SetupData()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Changing Checked here raises the CheckedChange handler from OnCreate, which
                // writes the same value back into IsOnVacation and calls ShowSections.
                _vacationSwitch.Checked = _viewModel.IsOnVacation;
                _vacationSwitch.Enabled = _viewModel.CanEditVacation;
                _vacationSwitch.Visibility = _viewModel.ShouldHideVacation ? ViewStates.Gone : ViewStates.Visible;
                _vacationStartPicker.DateTime = _viewModel.InitialVacationStart;
                _vacationEndPicker.DateTime = _viewModel.InitialVacationEnd;
                _vacationRemark.Text = _viewModel.InitialVacationRemarkText;

                // The buttons are built in code, so the group is emptied first and a repeated
                // SetupData does not duplicate them.
                _activityTypeGroup.RemoveAllViews();
                foreach (var activityType in _viewModel.PossibleActivitySource)
                {
                    var button = new RadioButton(this)
                    {
                        Text = activityType.Text,
                        Checked = activityType == _viewModel.PickingActivity,
                        Enabled = _viewModel.CanEditPickupType
                    };
                    // Each handler captures its own activityType, because a foreach variable is
                    // new on every iteration.
                    button.CheckedChange += (sender, args) =>
                    {
                        // Unchecking a button, including when another button is unchecked below,
                        // does nothing.
                        if (!args.IsChecked)
                            return;
                        _viewModel.SetPickingActivity(activityType.ActivityType);
                        // Other buttons are unchecked by hand, so a single activity type stays
                        // checked.
                        UncheckOtherActivityTypes(button);
                        ShowSections();
                    };
                    _activityTypeGroup.AddView(button);
                }

                _arrivalPicker.DateTime = _viewModel.InitialArrivalTime;
                _arrivalPicker.Visibility = _viewModel.ShouldHideArrivalTime ? ViewStates.Gone : ViewStates.Visible;
                _departurePicker.DateTime = _viewModel.InitialDepartureTime;
                // Both departure pickers follow the same edit permission.
                _departurePicker.Enabled = _departureToPicker.Enabled = _viewModel.CanEditDepartureTime;
                // Only a self-decider type has a leave window: the departure picker then shows its
                // start and the departure-to picker its end; for any other type departure-to is
                // set to null and departure keeps the initial departure time.
                var selfDecider = _viewModel.PickingActivity as IHasExitStartEndTime;
                _departureToPicker.DateTime = selfDecider?.ExitEndTime;
                if (selfDecider != null)
                    _departurePicker.DateTime = selfDecider.ExitStartTime;

                // The exit-with text is the pick-up name or the child to go home with; for every
                // other type it is empty, and ShowSections hides the field anyway.
                _exitWithInput.Text = _viewModel.PickingActivity switch
                {
                    ParentsTimeDetailActivityTypePickedUpByViewModel pickUp => pickUp.PickupName?.Text,
                    ParentsTimeDetailActivityTypeGoHomeWithViewModel goHomeWith => goHomeWith.GoHomeWithChild?.Text,
                    _ => string.Empty
                };

                _spareTimeSwitch.Checked = _viewModel.InitialSpareTimeEnabled;
                _spareTimeSwitch.Enabled = _viewModel.CanEditSpareTimeActivity;
                _spareTimeStartPicker.DateTime = _viewModel.InitialSpareTimeStart;
                _spareTimeEndPicker.DateTime = _viewModel.InitialSpareTimeEnd;
                _spareTimeRemark.Text = _viewModel.InitialSpareTimeRemarkText;
                _dailyRemark.Text = _viewModel.InitialDailyRemarkText;
                _dailyRemark.Visibility = _viewModel.ShouldHideDailyRemark ? ViewStates.Gone : ViewStates.Visible;
                // Called last, after all values are set, because the visibility depends on the
                // switches and the chosen type.
                ShowSections();
            });
        }

        public void BindVacationData()
        {
            // An empty picker falls back to the initial vacation dates, so the view model always
            // gets a start and an end.
            _viewModel.VacationStartDate = _vacationStartPicker.DateTime ?? _viewModel.InitialVacationStart;
            _viewModel.VacationEndDate = _vacationEndPicker.DateTime ?? _viewModel.InitialVacationEnd;
            _viewModel.VacationComment = _vacationRemark.Text;
        }

        public void BindUpdateData()
        {
            // Both times are formatted once and reused: the departure time is the exit time for
            // most types, the start of the window for a self-decider, and is also passed to
            // UpdatePresenceModel.
            var entryTime = DateUtils.GetApiTimeFormat(_arrivalPicker.DateTime);
            var exitTime = DateUtils.GetApiTimeFormat(_departurePicker.DateTime);
            // With no picked activity, or a type not listed, no type-specific model is updated;
            // the presence data and the remark are still set below.
            switch (_viewModel.PickingActivity?.ActivityType)
            {
                case ActivityTypeEnum.PICKED_UP_BY:
                    _viewModel.UpdatePickUpModel(entryTime, exitTime, _exitWithInput.Text);
                    break;
                case ActivityTypeEnum.GO_HOME_WITH:
                    _viewModel.UpdateGoHomeWithModel(entryTime, exitTime, _exitWithInput.Text);
                    break;
                case ActivityTypeEnum.SELF_DECIDER:
                    // From and to of the self-decider's leave window.
                    _viewModel.UpdateSelfDeciderModel(entryTime, DateUtils.GetApiTimeFormat(_departureToPicker.DateTime), exitTime);
                    break;
                case ActivityTypeEnum.SEND_HOME:
                    _viewModel.UpdateSendHomeWithModel(entryTime, exitTime);
                    break;
            }

            // Spare time is sent only when the switch is on and both times are set; in any other
            // case UpdateSpareTimeModel is not called.
            if (_spareTimeSwitch.Checked && _spareTimeStartPicker.DateTime.HasValue && _spareTimeEndPicker.DateTime.HasValue)
                _viewModel.UpdateSpareTimeModel(_spareTimeStartPicker.DateTime.Value, _spareTimeEndPicker.DateTime.Value, _spareTimeRemark.Text);

            // The presence model is updated for every type, with a null activity type when nothing
            // is picked.
            _viewModel.UpdatePresenceModel(entryTime, exitTime, _viewModel.PickingActivity?.ActivityType);
            _viewModel.Comment = _dailyRemark.Text;
        }

        /// <summary>
        /// Saving ends by closing the page on the main thread.
        /// </summary>
        public void SaveVacation() => ThreadingUtils.ExecuteOnMainThread(Finish);

        public void SaveTimes() => ThreadingUtils.ExecuteOnMainThread(Finish);

        private void UncheckOtherActivityTypes(RadioButton checkedButton)
        {
            // Goes through every child of the group and skips anything that is not a RadioButton.
            for (var i = 0; i < _activityTypeGroup.ChildCount; i++)
            {
                if (_activityTypeGroup.GetChildAt(i) is RadioButton other && other != checkedButton)
                    other.Checked = false;
            }
        }

        private void ShowSections()
        {
            // The vacation and times sections are exclusive: with IsOnVacation true only the
            // vacation section shows.
            _vacationContainer.Visibility = _viewModel.IsOnVacation ? ViewStates.Visible : ViewStates.Gone;
            _timesContainer.Visibility = _viewModel.IsOnVacation ? ViewStates.Gone : ViewStates.Visible;
            var activityType = _viewModel.PickingActivity?.ActivityType;
            // For example, with SELF_DECIDER the exit-with field is hidden and the departure-to
            // picker is shown; with PICKED_UP_BY it is the other way round.
            _exitWithInput.Visibility = activityType is ActivityTypeEnum.PICKED_UP_BY or ActivityTypeEnum.GO_HOME_WITH
                ? ViewStates.Visible
                : ViewStates.Gone;
            _departureToPicker.Visibility = activityType == ActivityTypeEnum.SELF_DECIDER ? ViewStates.Visible : ViewStates.Gone;
            _departurePicker.Visibility = _viewModel.ShouldHideDepartureTime ? ViewStates.Gone : ViewStates.Visible;
            // The spare time fields follow the switch's current Checked state, not the initial
            // value in the view model.
            var spareTimeVisibility = _spareTimeSwitch.Checked ? ViewStates.Visible : ViewStates.Gone;
            _spareTimeStartPicker.Visibility = _spareTimeEndPicker.Visibility = _spareTimeRemark.Visibility = spareTimeVisibility;
            _spareTimeSwitch.Visibility = _viewModel.ShouldHideSpareTimeActivity ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
