/*
 * Lets a parent edit one child's come-and-go plan for a single day: the activity type, its arrival
 * and departure times, an optional spare-time activity, a remark and weekly repetition. OnCreate
 * takes the view model from a static handoff field and binds the views. It then configures every
 * time picker with the opening-hours range and the paired constraints, loads configuration, binds
 * values and attaches validation. Opening hours are fetched once and cached in _openingHours, and
 * each picker change re-runs the out-of-hours check that colours pickers and toggles the warning
 * banners. Choosing another activity type goes through a separate status-type screen, after which
 * validation is detached, values are rebound and validation is reattached. Saving copies control
 * values into the view model, calls UpdateDayPresence and closes the screen on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using static TellaRa.ViewModels.ComeGo.PresenceDataViewModels.PresenceDayScheduleViewModel;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Utils;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab.DayDetail
{
	/// <summary>
	/// The listed configuration changes are handled by the activity instead of recreating it, so
	/// rotating the device or toggling a keyboard does not rerun the asynchronous OnCreate setup or
	/// lose unsaved edits. Exported = false means only the app itself can launch this screen.
	/// AdjustResize shrinks the layout when the soft keyboard opens, and StateHidden keeps the
	/// keyboard closed when the screen opens.
	/// </summary>
	[Activity(Theme = "@style/AulaFormLightBackgroundAppCompatTheme",
		ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
		Exported = false,
		WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class ComeGoDetailTimesActivity : Common.BaseActivities.AulaBaseAppCompatActivity
	{
		/// <summary>
		/// Handoff slot that the launching code writes before the activity starts. OnCreate reads
		/// it once and sets it back to null, so it must be set again before every launch. If it is
		/// still null at that point, the first access through _timesDetailViewModel in
		/// SetupControls throws.
		/// </summary>
		public static ParentsTimeDetailViewModel TimesDetailViewModel;

		/// <summary>
		/// The view model that every method of the screen reads and writes. It stays null only when
		/// OnCreate returns early on a destroyed app state, which is why the teardown paths use
		/// null checks and null-conditional access.
		/// </summary>
		private ParentsTimeDetailViewModel _timesDetailViewModel;

		private LinearLayout _llRootView;

		private AndroidX.AppCompat.Widget.Toolbar _toolbar;
		private ViewGroup _leftBtnToolbar;
		private ViewGroup _rightBtnToolbar;
		private TextView _leftBtnToolbarText;
		private TextView _rightBtnToolbarText;
		private TextView _titleToolbar;

		private ProgressBar _progressBar;

		private LinearLayout _pickupEntryLayout;
		private LinearLayout _goWithEntryLayout;
		private LinearLayout _sendHomeEntryLayout;
		private LinearLayout _selfDecideEntryLayout;
		private LinearLayout _noActivityEntryLayout;

		private AulaImageAbbreviation _profilePicture;

		private TextView _childName;

		private TextView _pickupEntry;
		private TextView _pickupExit;
		private TextView _pickupAccompany;
		private TextView _remark;
		private TextView _statusType;
		private ImageView _statusTypeIv;

		private LinearLayout _activityPickerContainerView;

		/// <summary>
		/// Each section has its own set of pickers; only the section matching PickingActivity is
		/// shown, bound from the view model and saved back.
		/// </summary>
		private DateTimePickerLabelEditor _pickupStartTimePicker;
		private DateTimePickerLabelEditor _pickupEndTimePicker;
		private AutoCompleteSingleSelectionControl _pickupExitWithSelector;

		private TextView _goWithEntry;
		private TextView _goWithExit;
		private TextView _goWithAccompany;
		private DateTimePickerLabelEditor _goWithStartTimePicker;
		private DateTimePickerLabelEditor _goWithEndTimePicker;
		private AutoCompleteSingleSelectionControl _goWithExitWithSelector;

		private TextView _selfDecideEntry;
		private TextView _selfDecideExitFrom;
		private TextView _selfDecideExitTo;
		private DateTimePickerLabelEditor _selfDecideEntryTimePicker;
		private DateTimePickerLabelEditor _selfDecideExitFromTimePicker;
		private DateTimePickerLabelEditor _selfDecideExitToTimePicker;

		private TextView _sendHomeEntry;
		private TextView _sendHomeExit;
		private DateTimePickerLabelEditor _sendHomeStartTimePicker;
		private DateTimePickerLabelEditor _sendHomeEndTimePicker;

		/// <summary>
		/// Container of the spare-time switch, its pickers and its comment; the whole block is
		/// hidden when the view model's ShouldShowSpareTime is false.
		/// </summary>
		private LinearLayout _spareTimeActivityLayout;

		private TextView _spareTimeActivitySwitchLabel;

		private Switch _spareTimeActivitySwitch;

		private TextView _spareActivityStartTimeText;
		private TextView _spareActivityEndTimeText;

		private TextView _spareTimeActivityCommentLabel;
		private EditText _spareTimeActivityCommentEditText;

		private DateTimePickerLabelEditor _spareActivityStartTimePicker;
		private DateTimePickerLabelEditor _spareActivityEndTimePicker;

		private AulaValidationErrorTextLayout _spareActivityStartTimeValidationView;
		private AulaValidationErrorTextLayout _spareActivityEndTimeValidationView;

		private TextView _noActivityEntry;
		private TextView _noActivityExit;
		private DateTimePickerLabelEditor _noActivityStartTimePicker;
		private DateTimePickerLabelEditor _noActivityEndTimePicker;

		private EditText _remarkField;

		private LinearLayout _statusTypeContainerView;
		private TextView _statusTypeLabel;

		private View _pickupLineDivider;

		private LinearLayout _pickUpContainerView;
		private LinearLayout _pickUpCheckOutContainer;
		private LinearLayout _goWithContainerView;
		private LinearLayout _goWithCheckOutContainer;
		private LinearLayout _selfDecideContainerView;
		private LinearLayout _sendHomeContainerView;
		private LinearLayout _spareTimeActivityContainerView;
		private LinearLayout _noActivityContainerView;

		/// <summary>
		/// These wrap the pickup and go-home-with autocomplete controls so a validation manager can
		/// subscribe them like pickers. They are created in BindViews and unsubscribed in
		/// DetachValidation.
		/// </summary>
		private AulaValidationViewWrapper _pickupValidationWrapper;
		private AulaValidationViewWrapper _goHomeWithValidationWrapper;

		private AulaCheckbox _repeatedTemplateCheckbox;
		private LinearLayout _repeatedTemplateDetailLayout;
		private TextView _repeatedTemplateTitle;
		private DateTimePickerWithClear _repeatedEndDayPicker;

		/// <summary>
		/// Request code passed to StartActivityForResult when the status-type picker opens and
		/// matched in OnActivityResult; results carrying any other code are ignored.
		/// </summary>
		private const int CODE_REQUEST_SELECT_STATUS_TYPE = 6050;

		/// <summary>
		/// Per-section view groups built in BindViews. Each holds a section's main container and
		/// its entry-time layout, so ChangeComeGoActivityVisibility can hide or show a whole
		/// section with one call.
		/// </summary>
		private List<View> _pickUpLayout;
		private List<View> _goWithLayout;
		private List<View> _selfDecideLayout;
		private List<View> _sendHomeLayout;
		private List<View> _noActivityLayout;

		// Opening hours
		private LinearLayout _openingHoursLayout;
		private RelativeLayout _openingHoursImageLayout;
		private TextView _openingHoursText;
		private LinearLayout _outOfOpeningHoursLayout;
		private TextView _outOfOpeningHoursText;
		/// <summary>
		/// Banner for an out-of-hours entry time; _outOfOpeningHoursLayout plays the same role for
		/// exit times. OnSaveClick reads the current visibility of both to decide whether to block
		/// saving.
		/// </summary>
		private LinearLayout _outOfOpeningHoursStartLayout;
		private TextView _outOfOpeningHoursStartText;
		/// <summary>
		/// Opening hours for ByDate as returned by GetOpeningHours. This stays null until a fetch
		/// yields a list, and while it is null LoadOpeningHours fetches again and
		/// IsOutsideOpeningHours reports no out-of-hours times.
		/// </summary>
		private List<OpeningHoursDto> _openingHours;

		/// <summary>
		/// A single helper instance serves both the save handler and the cancel handler, so both
		/// route their work through the same object.
		/// </summary>
		private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

		/// <summary>
		/// Declared async void, so Android treats creation as finished as soon as the first awaited
		/// call actually yields. OnStart, OnResume and OnPostResume can then run while opening
		/// hours and configuration are still loading. BindViews runs before any await, so the
		/// toolbar views that OnPostResume uses already exist by then.
		/// </summary>
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// When the state check reports the app as destroyed, setup stops before any layout or
			// view model is touched, so every field below stays null; DetachValidation and
			// DetachEvents in OnDestroy tolerate that with their null checks.
			if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
			{
				return;
			}

			SetContentView(Resource.Layout.ComeGoDetailTimesActivity);
			// The caller hands the view model over through the static field; it is copied to the
			// instance field and the static cleared at once so a later launch cannot pick up this
			// screen's view model and the static does not keep it alive after the screen closes.
			_timesDetailViewModel = TimesDetailViewModel;
			TimesDetailViewModel = null;

			// Order matters: views must be bound before SetupControls configures them, and
			// InitializeData binds values and attaches validation to pickers that SetupControls
			// has already given ranges and related-picker constraints.
			BindViews();
			await SetupControls();
			await InitializeData();
			SetupStaticText();
			SetupStaticAccessibility();
		}

		protected async Task SetupControls()
		{
			// Fills the opening-hours cache. BindViewModelToControls and InitOpeningHoursTexts
			// call LoadOpeningHours again later and reuse this result.
			await LoadOpeningHours();

			// Matches on the date part only, so the entry for ByDate is found whatever time of day
			// ByDate carries. When nothing matches, selectedOpeningHours is null and the
			// warning-text calls below receive null.
			OpeningHoursDto selectedOpeningHours = _openingHours?.FirstOrDefault(oh => oh.Date == _timesDetailViewModel.ByDate.Date);

			// When no opening hours exist for the date, the domain service defaults give the
			// picker range.
			DateTime openingHourStartTime = HourToDateTime(selectedOpeningHours?.OpenTime ?? OpeningHoursInPresenceTemplateDomainService.DefaultOpeningHour);
			// Both bounds come from HourToDateTime, so they carry only hour and minute on the
			// year-1 date. For example, an open time of 07:00 and a close time of 17:00 give a
			// picker range of 07:00 to 17:00 on 0001-01-01.
			DateTime openingHourEndTime = HourToDateTime(selectedOpeningHours?.CloseTime ?? OpeningHoursInPresenceTemplateDomainService.DefaultClosingHour);

			// All thirteen time pickers share the same range, warning texts and change handler.
			// IsOutsideOpeningHours inspects only the pickup, go-home-with, self-decided and
			// send-home sections, so changes on the spare-time and no-activity pickers re-run the
			// check without their own values being examined.
			var dateTimePickers = new[]{
				_pickupStartTimePicker,
				_pickupEndTimePicker,
				_goWithStartTimePicker,
				_goWithEndTimePicker,
				_selfDecideEntryTimePicker,
				_selfDecideExitFromTimePicker,
				_selfDecideExitToTimePicker,
				_sendHomeStartTimePicker,
				_sendHomeEndTimePicker,
				_spareActivityStartTimePicker,
				_spareActivityEndTimePicker,
				_noActivityStartTimePicker,
				_noActivityEndTimePicker
			};

			foreach (var dateTimePicker in dateTimePickers)
			{
				// Every time change re-runs the opening-hours check so the warning banners and red
				// text follow edits.
				dateTimePicker.OnDateTimeChanged += CheckOpeningHours;
				dateTimePicker.PickerType = DateTimePickerType.Time;
				// Times outside this range show the before-opening or after-closing warning text
				// set below instead of being silently accepted.
				dateTimePicker.MinimumDate = openingHourStartTime;
				dateTimePicker.MaximumDate = openingHourEndTime;
				dateTimePicker.MinimumDateText =
					OpeningHoursInPresenceTemplateDomainService.GetTimeIsBeforeOpeningHoursWarning(selectedOpeningHours);
				dateTimePicker.MaximumDateText =
					OpeningHoursInPresenceTemplateDomainService.GetTimeIsAfterOpeningHoursWarning(selectedOpeningHours);
			}

			// The repeat end picker chooses a calendar date rather than a time, so it gets no
			// opening-hours range and no change handler.
			_repeatedEndDayPicker.PickerType = DateTimePickerType.Date;
			// The repeat end date cannot be earlier than the view model's minimum repeat time; the
			// warning shows that minimum in the general short format.
			_repeatedEndDayPicker.MinimumDate = _timesDetailViewModel.RepeatedMinTime;
			_repeatedEndDayPicker.MinimumDateText = string.Format(
				OpeningHoursInPresenceTemplateDomainService.MINIMUM_DATE_INVALID_WARNING,
				_timesDetailViewModel.RepeatedMinTime.ToString("g"));

			// Paired pickers keep start at least 5 minutes before end; the self-decided
			// departure-from picker is bound on both sides, after entry and before departure-to.
			_pickupStartTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					// Worked example for the pair below: with the end picker at 15:00 the start
					// may be at most 14:55, and with the start at 08:00 the end must be at least
					// 08:05.
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _pickupEndTimePicker
				}
			};

			_pickupEndTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _pickupStartTimePicker
				}
			};

			_goWithStartTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _goWithEndTimePicker
				}
			};

			_goWithEndTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _goWithStartTimePicker
				}
			};

			_sendHomeStartTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _sendHomeEndTimePicker
				}
			};

			_sendHomeEndTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _sendHomeStartTimePicker
				}
			};

			// The self-decided section forms a chain of three pickers: entry before
			// departure-from, and departure-from before departure-to, each gap at least 5 minutes.
			// With entry at 08:00, departure-from must be 08:05 or later and departure-to 08:10 or
			// later.
			_selfDecideEntryTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _selfDecideExitFromTimePicker
				}
			};

			_selfDecideExitFromTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _selfDecideEntryTimePicker
				},
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _selfDecideExitToTimePicker
				}
			};

			_selfDecideExitToTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _selfDecideExitFromTimePicker
				}
			};

			// The no-activity pair follows the same 5-minute rule, although
			// SetupValidationOnDatePickers gives these two pickers no validation subscription.
			_noActivityStartTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
					MinuteDifference = 5,
					RelatedDatePicker = _noActivityEndTimePicker
				}
			};

			_noActivityEndTimePicker.RelatedDatePickerParams = new[] {
				new RelatedDatePickerParams(){
					ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
					MinuteDifference = 5,
					RelatedDatePicker = _noActivityStartTimePicker
				}
			};

			// First() throws when Activities holds no pickup view model, so the list must contain
			// one, and below also a go-home-with view model, even when another type is current.
			// Pickup suggestions come from that activity's FindSuggestions.
			_pickupExitWithSelector.SetupRecipientAutoCompleteSingleSelection(
				_timesDetailViewModel.Activities.OfType<ParentsTimeDetailActivityTypePickedUpByViewModel>().First().FindSuggestions,
				PresencePickupSuggestionViewModel.GenerateFreeTextModel);

			// Pickup allows free text, creating a model from what was typed; go-home-with only
			// accepts a suggested recipient.
			_pickupExitWithSelector.AllowFreeText = true;
			_pickupExitWithSelector.MinimumLength = 0;

			// Go-home-with suggestions come from that activity's GetRecipientData, and no
			// free-text factory is passed, in line with AllowFreeText = false.
			// SaveValuesToViewModel later casts the selected value to ProfileRecipientViewModel.
			_goWithExitWithSelector.SetupRecipientAutoCompleteSingleSelection(
				_timesDetailViewModel.Activities.OfType<ParentsTimeDetailActivityTypeGoHomeWithViewModel>().First().GetRecipientData);
			_goWithExitWithSelector.AllowFreeText = false;
			_goWithExitWithSelector.MinimumLength = 0;

			// The picture comes from the active child once during setup and is not refreshed when
			// the activity type changes.
			var imageModel = _timesDetailViewModel.ActiveChild.GetProfileImageViewModel();
			_profilePicture.SetProfileImageOrInitials(imageModel, false);

			// Handlers are attached before InitializeData binds values, so the spare-time switch's
			// CheckedChange can already fire when BindViewModelToControls sets its Checked state.
			RegisterEvents();
		}

		/// <summary>
		/// Each handler added here has a matching removal in DetachEvents, so a new handler needs
		/// both. Save listens on the right toolbar text view, while cancel listens on the left
		/// toolbar container.
		/// </summary>
		private void RegisterEvents()
		{
			_rightBtnToolbarText.Click += OnSaveClick;
			_leftBtnToolbar.Click += OnCancelClick;
			_activityPickerContainerView.Click += OnStatusTypePickerClicked;
			_spareTimeActivitySwitch.CheckedChange += OnSpareTimeActivitySwitchChanged;
			_repeatedTemplateCheckbox.OnSelectedChanged += OnSelectRepeatedTemplateClicked;
		}

		/// <summary>
		/// Each view is checked for null because OnCreate may return before BindViews and
		/// RegisterEvents run, and OnDestroy still calls this method.
		/// </summary>
		private void DetachEvents()
		{
			if (_rightBtnToolbarText != null)
				_rightBtnToolbarText.Click -= OnSaveClick;
			if (_leftBtnToolbar != null)
				_leftBtnToolbar.Click -= OnCancelClick;
			if (_activityPickerContainerView != null)
				_activityPickerContainerView.Click -= OnStatusTypePickerClicked;
			if (_spareTimeActivitySwitch != null)
				_spareTimeActivitySwitch.CheckedChange -= OnSpareTimeActivitySwitchChanged;
			if (_repeatedTemplateCheckbox != null)
				_repeatedTemplateCheckbox.OnSelectedChanged -= OnSelectRepeatedTemplateClicked;
		}

		/// <summary>
		/// Receives the new selection of the repeat checkbox. Unlike the time fields,
		/// RepeatTemplate is written to the view model at once rather than when saving.
		/// </summary>
		private void OnSelectRepeatedTemplateClicked(bool isSelected)
		{
			_timesDetailViewModel.RepeatTemplate = isSelected;
			_repeatedTemplateDetailLayout.Visibility = isSelected ? ViewStates.Visible : ViewStates.Gone;
			// Unticking repeat clears the end date so a hidden stale date is not saved as
			// ExpiresAt.
			if (!isSelected)
			{
				_repeatedEndDayPicker.DateTime = null;
			}
		}

		/// <summary>
		/// Runs after InitializeData in OnCreate, so these fixed labels appear only once the
		/// configuration has loaded. The go-home-with accompany label is set in
		/// BindViewModelToControls instead, from an instance property.
		/// </summary>
		private void SetupStaticText()
		{
			_leftBtnToolbarText.Text = ParentsComeGoViewModel.TEXT_CANCEL_BTN;
			_rightBtnToolbarText.Text = ParentsComeGoViewModel.TEXT_SAVE_BTN;

			_pickupEntry.Text = TEXT_TIMES_ARRIVE_LABEL;
			_pickupExit.Text = TEXT_TIMES_DEPARTURE_LABEL;
			_pickupAccompany.Text = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL;
			_pickupAccompany.ContentDescription = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL_ACCESSBILITY;
			// LabelFor points the accompany label at the autocomplete's text field, so
			// accessibility services announce the label together with that field. The go-home-with
			// pair is linked the same way in SetupStaticAccessibility.
			_pickupAccompany.LabelFor = _pickupExitWithSelector.AutoCompleteTextField.Id;

			_goWithEntry.Text = TEXT_TIMES_ARRIVE_LABEL;
			_goWithExit.Text = TEXT_TIMES_DEPARTURE_LABEL;

			_selfDecideEntry.Text = TEXT_TIMES_ARRIVE_LABEL;
			_selfDecideExitFrom.Text = TEXT_TIMES_DEPARTURE_FROM_LABEL;
			_selfDecideExitTo.Text = TEXT_TIMES_DEPARTURE_TO_LABEL;

			_sendHomeEntry.Text = TEXT_TIMES_ARRIVE_LABEL;
			_sendHomeExit.Text = TEXT_TIMES_SEND_HOME;

			_remark.Text = REMARK_TITLE_LABEL;
			_remark.ContentDescription = REMARK_TITLE_LABEL_ACCESSIBILITY;

			_repeatedTemplateCheckbox.Text = TEXT_REPEATED_WEEKLY_TITLE;
			_repeatedTemplateTitle.Text = TEXT_REPEATED_WEEKLY_EXPIRED_DATE;

			// Resources.GetColor with the activity's theme resolves the colour resource for that
			// theme.
			_toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaOrange, Theme));

			_spareTimeActivitySwitchLabel.Text = TEXT_FREE_ACTIVITY_LABEL;
			_spareTimeActivitySwitchLabel.ContentDescription = TEXT_FREE_ACTIVITY_LABEL_ACCESSIBILITY;

			_spareActivityStartTimeText.Text = TEXT_FREE_ACTIVITY_START_TIME;
			_spareActivityEndTimeText.Text = TEXT_FREE_ACTIVITY_END_TIME;

			_spareTimeActivityCommentLabel.Text = FREE_ACTIVITY_REMARK_TITLE_LABEL;
			_spareTimeActivityCommentLabel.ContentDescription = FREE_ACTIVITY_REMARK_TITLE_LABEL_ACCESSIBLITY;

			_noActivityEntry.Text = TEXT_TIMES_ARRIVE_LABEL;
			_noActivityExit.Text = TEXT_TIMES_DEPARTURE_LABEL;

			_statusTypeLabel.Text = ParentsTimeDetailViewModel.TEXT_ACTIVITY_PICKER_LABEL;
			_statusTypeLabel.ContentDescription = ParentsTimeDetailViewModel.TEXT_ACTIVITY_PICKER_LABEL.ToLower();
		}

		private void SetupStaticAccessibility()
		{
			_goWithAccompany.LabelFor = _goWithExitWithSelector.AutoCompleteTextField.Id;
		}

		protected override void OnPostResume()
		{
			base.OnPostResume();
			// Focus moves to the toolbar title each time the screen resumes, so screen readers
			// start from the title.
			_toolbar.RequestFocusOnView(_titleToolbar);
		}

		/// <summary>
		/// Shows or hides the spare-time fields and mirrors the switch into IsSpareTimeSelected,
		/// which SaveValuesToViewModel checks before copying spare-time values. Turning the switch
		/// off hides the picker and comment contents but leaves them in place.
		/// </summary>
		private void OnSpareTimeActivitySwitchChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			_spareTimeActivityContainerView.Visibility = e.IsChecked
				? ViewStates.Visible
				: ViewStates.Gone;

			// When the switch is turned on, the picker and comment fields are refilled from the
			// stored spare-time activity, so values edited before turning it off are replaced.
			_timesDetailViewModel.IsSpareTimeSelected = e.IsChecked;

			if (e.IsChecked)
			{
				_spareActivityStartTimePicker.DateTime = _timesDetailViewModel.SpareTimeActivity.StartDate;
				_spareActivityEndTimePicker.DateTime = _timesDetailViewModel.SpareTimeActivity.EndDate;
				_spareTimeActivityCommentEditText.Text = _timesDetailViewModel.SpareTimeActivity.Comment;
			}
		}

		/// <summary>
		/// Passes the full activity list to the status-type screen. The choice comes back through
		/// ComeGoStatusTypeActivity.SelectedActivity, read in OnActivityResult, and not through the
		/// result intent.
		/// </summary>
		private void OnStatusTypePickerClicked(object sender, EventArgs e)
		{
			var intent = ComeGoStatusTypeActivity.NewIntent(this, _timesDetailViewModel.Activities);
			StartActivityForResult(intent, CODE_REQUEST_SELECT_STATUS_TYPE);
		}

		/// <summary>
		/// Declared async void like OnCreate. Any result other than Result.Ok, such as backing out
		/// of the picker, leaves the current activity, its bindings and its validation untouched.
		/// </summary>
		protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (resultCode == Result.Ok)
			{
				switch (requestCode)
				{
					case CODE_REQUEST_SELECT_STATUS_TYPE:
						// Validators are subscribed on the previous PickingActivity's validation
						// manager; they are detached before PickingActivity is replaced, because
						// afterwards DetachValidation would only see the new activity and the old
						// subscriptions would remain.
						DetachValidation(); // Detaching validators first so no validators from another activity are triggered
						// SelectedActivity is a static member of the status-type activity, so that
						// screen must have set it before returning Result.Ok.
						_timesDetailViewModel.PickingActivity = ComeGoStatusTypeActivity.SelectedActivity;
						// Rebinding also recomputes section visibility and the opening-hours
						// banners through ChangeComeGoActivityVisibility. It reuses the prefilled
						// start and end times, so the new section starts from the times already
						// shown.
						await BindViewModelToControls();
						// AttachValidation runs after binding so the new activity's validation
						// manager subscribes the pickers once they hold their new values.
						AttachValidation();
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Looks up the error layout by resource id, registers the picker with the current
		/// activity's validation manager under the given property name, and lets the picker show
		/// its errors in that layout.
		/// </summary>
		private void SetupValidation(DateTimePickerLabelEditor picker, string dateTimeFieldName, int validationLayoutId)
		{
			var validationLayout = FindViewById<AulaValidationErrorTextLayout>(validationLayoutId);
			_timesDetailViewModel.PickingActivity.ControlValidationManager.SubscribeValidation(picker, dateTimeFieldName);
			picker.SetupValidation(validationLayout);
		}

		/// <summary>
		/// All nine section pickers are registered with the current activity's manager whatever its
		/// type, each under the interface property of its role. For example, the pickup start and
		/// the send-home start both subscribe as EntryTime. The spare-time and no-activity pickers
		/// are not in this list.
		/// </summary>
		private void SetupValidationOnDatePickers()
		{
			BaseActivityTypeViewModel pickingViewModel = _timesDetailViewModel.PickingActivity;
			SetupValidation(_pickupStartTimePicker, nameof(IHasEntryTime.EntryTime), Resource.Id.comeGoDetailTimesPickupTimeValidation);
			SetupValidation(_pickupEndTimePicker, nameof(IHasExitTime.ExitTime), Resource.Id.comeGoDetailTimesPickupCheckoutTimeValidation);
			SetupValidation(_goWithStartTimePicker, nameof(IHasEntryTime.EntryTime), Resource.Id.comeGoDetailTimesGoWithTimeValidation);
			SetupValidation(_goWithEndTimePicker, nameof(IHasExitTime.ExitTime), Resource.Id.comeGoDetailTimesGoWithCheckoutTimeValidation);
			SetupValidation(_selfDecideEntryTimePicker, nameof(IHasEntryTime.EntryTime), Resource.Id.comeGoDetailTimesSelfDecidedTimeValidation);
			SetupValidation(_selfDecideExitFromTimePicker, nameof(IHasExitStartEndTime.ExitStartTime), Resource.Id.comeGoDetailTimesSelfDecidedCheckoutTimeFromValidation);
			SetupValidation(_selfDecideExitToTimePicker, nameof(IHasExitStartEndTime.ExitEndTime), Resource.Id.comeGoDetailTimesSelfDecidedCheckoutTimeToValidation);
			SetupValidation(_sendHomeStartTimePicker, nameof(IHasEntryTime.EntryTime), Resource.Id.comeGoDetailTimesSendHomeTimeValidation);
			SetupValidation(_sendHomeEndTimePicker, nameof(IHasExitTime.ExitTime), Resource.Id.comeGoDetailTimesSendHomeCheckoutTimeValidation);
		}

		/// <summary>
		/// Called from InitializeData after the first binding and from OnActivityResult after each
		/// rebinding. It always works against whatever PickingActivity is current at that moment.
		/// </summary>
		private void AttachValidation()
		{
			// The hide-entry flag is copied onto the current activity before validation is set up,
			// so the activity knows whether the entry time counts.
			_timesDetailViewModel.PickingActivity.HideEntryTime = _timesDetailViewModel.HideEntryTime;

			SetupValidationOnDatePickers();

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickupOnly)
			{
				// The pickup accompany wrapper is subscribed under three separate rule properties
				// of the pickup activity, all reporting to the same error layout.
				pickupOnly.ControlValidationManager.SubscribeValidation(_pickupValidationWrapper, nameof(pickupOnly.IsPickUpTypeAndEnabledValid));
				pickupOnly.ControlValidationManager.SubscribeValidation(_pickupValidationWrapper, nameof(pickupOnly.IsPickUpTypeEnabledAndNotTooLong));
				pickupOnly.ControlValidationManager.SubscribeValidation(_pickupValidationWrapper, nameof(pickupOnly.IsPickUpTypeEnabledAndNotTooShort));
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeGoHomeWithViewModel goHomeWith)
			{
				// The go-home-with wrapper is tied to the GoHomeWithChild property only.
				goHomeWith.ControlValidationManager.SubscribeValidation(_goHomeWithValidationWrapper, nameof(goHomeWith.GoHomeWithChild));
			}

			// The spare-time pickers connect to their error layouts directly, because their rule
			// lives on the day view model's own manager rather than on the picked activity.
			_spareActivityStartTimePicker.SetupValidation(_spareActivityStartTimeValidationView);
			_spareActivityEndTimePicker.SetupValidation(_spareActivityEndTimeValidationView);

			// Only the end picker is subscribed to EndTimeIsAfterStartTimeValidation, so an error
			// from that rule appears under the end time.
			_timesDetailViewModel.ControlValidationManager.SubscribeValidation(
				_spareActivityEndTimePicker, nameof(_timesDetailViewModel.EndTimeIsAfterStartTimeValidation)
			);
		}

		/// <summary>
		/// Null-conditional access keeps this method callable from OnDestroy when OnCreate returned
		/// early and the view model was never set.
		/// </summary>
		private void DetachValidation()
		{
			if (_timesDetailViewModel?.PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickupOnly &&
				_pickupValidationWrapper != null)
			{
				pickupOnly.ControlValidationManager?.UnsubscribeValidation(_pickupValidationWrapper);
			}

			if (_timesDetailViewModel?.PickingActivity is ParentsTimeDetailActivityTypeGoHomeWithViewModel goHomeWith &&
				_goHomeWithValidationWrapper != null)
			{
				goHomeWith.ControlValidationManager?.UnsubscribeValidation(_goHomeWithValidationWrapper);
			}

			// Only the pickup or go-home-with wrapper and the spare-time end picker are
			// unsubscribed here; the date pickers subscribed in SetupValidationOnDatePickers are
			// not.
			_timesDetailViewModel?.ControlValidationManager.UnsubscribeValidation(_spareActivityEndTimePicker);
		}

		/// <summary>
		/// Applies one visibility state to every view in the given list.
		/// </summary>
		private void ChangeVisibilityOfLayouts(List<View> layouts, ViewStates states)
		{
			foreach (var layout in layouts)
			{
				layout.Visibility = states;
			}
		}

		/// <summary>
		/// Called at the end of every binding. InitOpeningHoursTexts runs last because
		/// IsOutsideOpeningHours decides which sections to check from the visibility set here.
		/// </summary>
		private async Task ChangeComeGoActivityVisibility()
		{
			// All sections are hidden first so only the chosen activity's section ends up visible;
			// unknown activity types fall back to the no-activity section.
			ChangeVisibilityOfLayouts(_noActivityLayout, ViewStates.Gone);
			ChangeVisibilityOfLayouts(_pickUpLayout, ViewStates.Gone);
			ChangeVisibilityOfLayouts(_goWithLayout, ViewStates.Gone);
			ChangeVisibilityOfLayouts(_sendHomeLayout, ViewStates.Gone);
			ChangeVisibilityOfLayouts(_selfDecideLayout, ViewStates.Gone);

			_statusType.Text = _timesDetailViewModel.PickingActivity.Text;
			_statusType.ContentDescription = _timesDetailViewModel.PickingActivity.AccessibilityText;

			// Each case then hides the entry or checkout parts that the view model marks as
			// hidden. The self-decided case has no checkout toggle, so its departure pickers stay
			// visible whatever HidePickUpTime is.
			switch (_timesDetailViewModel.PickingActivity.ActivityType)
			{
				case ActivityTypeEnum.PICK_UP:
					ChangeVisibilityOfLayouts(_pickUpLayout, ViewStates.Visible);
					_pickUpCheckOutContainer.Visibility = _timesDetailViewModel.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
					_pickupEntryLayout.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					_pickupLineDivider.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					break;
				case ActivityTypeEnum.GO_HOME_WITH:
					ChangeVisibilityOfLayouts(_goWithLayout, ViewStates.Visible);
					_goWithEntryLayout.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					_goWithCheckOutContainer.Visibility = _timesDetailViewModel.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
					break;
				case ActivityTypeEnum.SELF_DECIDER:
					ChangeVisibilityOfLayouts(_selfDecideLayout, ViewStates.Visible);
					_selfDecideEntryLayout.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					break;
				case ActivityTypeEnum.SEND_HOME:
					ChangeVisibilityOfLayouts(_sendHomeLayout, ViewStates.Visible);
					_sendHomeEntryLayout.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					// For send-home, HidePickUpTime hides the whole section container rather than
					// a checkout row, which also makes IsOutsideOpeningHours skip the send-home
					// times entirely.
					_sendHomeContainerView.Visibility = _timesDetailViewModel.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
					break;
				default:
					ChangeVisibilityOfLayouts(_noActivityLayout, ViewStates.Visible);
					_noActivityEntryLayout.Visibility = _timesDetailViewModel.HideEntryTime ? ViewStates.Gone : ViewStates.Visible;
					_noActivityContainerView.Visibility = _timesDetailViewModel.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
					break;
			}

			await InitOpeningHoursTexts();
		}

		/// <summary>
		/// Pushes the current activity's values into its section's controls, then fills the general
		/// fields, then refreshes section visibility. Only the branch matching the PickingActivity
		/// type runs, so controls of other sections keep whatever they held before.
		/// </summary>
		private async Task BindViewModelToControls()
		{
			await LoadOpeningHours();

			// Unlike SetupControls, this takes the first loaded entry without matching on ByDate,
			// and it parses with DateUtils.ParseTimeString rather than HourToDateTime, so the
			// default times filled in here can carry a different date part from the picker minimum
			// and maximum.
			OpeningHoursDto selectedOpeningHours = _openingHours?.FirstOrDefault();
			DateTime openingHourStartTime = DateUtils.ParseTimeString(selectedOpeningHours?.OpenTime ?? OpeningHoursInPresenceTemplateDomainService.DefaultOpeningHour);
			DateTime openingHourEndTime = DateUtils.ParseTimeString(selectedOpeningHours?.CloseTime ?? OpeningHoursInPresenceTemplateDomainService.DefaultClosingHour);

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickupOnly)
			{
				_pickupExitWithSelector.SelectedValue = pickupOnly.PickupName;
				// Precedence for each time: a prefilled time wins, then the activity's own time
				// when it is not marked local, otherwise the opening or closing hour. The chosen
				// values are written back as prefilled so that switching activity type keeps the
				// times the parent already saw.
				_pickupStartTimePicker.DateTime = _timesDetailViewModel.PrefilledStartTime is not null ? _timesDetailViewModel.PrefilledStartTime :
													!pickupOnly.EntryTimeIsLocal ? pickupOnly.EntryTime : openingHourStartTime;
				_pickupEndTimePicker.DateTime = _timesDetailViewModel.PrefilledEndTime is not null ? _timesDetailViewModel.PrefilledEndTime :
													!pickupOnly.ExitTimeIsLocal ? pickupOnly.ExitTime : openingHourEndTime;
				_timesDetailViewModel.PrefilledStartTime = _pickupStartTimePicker.DateTime;
				_timesDetailViewModel.PrefilledEndTime = _pickupEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeGoHomeWithViewModel goHomeWith)
			{
				_goWithExitWithSelector.SelectedValue = goHomeWith.GoHomeWithChild;
				_goWithStartTimePicker.DateTime = _timesDetailViewModel.PrefilledStartTime is not null ? _timesDetailViewModel.PrefilledStartTime :
													!goHomeWith.EntryTimeIsLocal ? goHomeWith.EntryTime : openingHourStartTime;
				_goWithEndTimePicker.DateTime = _timesDetailViewModel.PrefilledEndTime is not null ? _timesDetailViewModel.PrefilledEndTime :
													!goHomeWith.ExitTimeIsLocal ? goHomeWith.ExitTime : openingHourEndTime;
				_timesDetailViewModel.PrefilledStartTime = _goWithStartTimePicker.DateTime;
				_timesDetailViewModel.PrefilledEndTime = _goWithEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeSelfDeciderViewModel selfDecider)
			{
				openingHourEndTime = DateUtils.ParseTimeString(selectedOpeningHours?.CloseTime ?? OpeningHoursInPresenceTemplateDomainService.DefaultClosingHour);

				_selfDecideEntryTimePicker.DateTime = _timesDetailViewModel.PrefilledStartTime is not null ? _timesDetailViewModel.PrefilledStartTime :
													!selfDecider.EntryTimeIsLocal ? selfDecider.EntryTime : openingHourStartTime;
				// Departure-to is set before departure-from below. When a prefilled end exists,
				// departure-from is derived from it even if the activity holds its own
				// ExitStartTime, so a prefilled end of 15:30 gives a departure-from of 14:30.
				_selfDecideExitToTimePicker.DateTime = _timesDetailViewModel.PrefilledEndTime is not null ? _timesDetailViewModel.PrefilledEndTime :
													!selfDecider.ExitTimeIsLocal ? selfDecider.ExitEndTime : openingHourEndTime;
				// The departure-from time defaults to one hour before departure-to. For example,
				// with no prefill and a closing hour of 17:00, "to" becomes 17:00 and "from"
				// 16:00, which also keeps the 5-minute gap the related-picker constraint requires.
				_selfDecideExitFromTimePicker.DateTime = _timesDetailViewModel.PrefilledEndTime?.AddHours(-1) ?? 
													(!selfDecider.ExitTimeIsLocal ? selfDecider.ExitStartTime : openingHourEndTime.AddHours(-1));
				_timesDetailViewModel.PrefilledStartTime = _selfDecideEntryTimePicker.DateTime;
				_timesDetailViewModel.PrefilledEndTime = _selfDecideExitToTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeSendHomeViewModel sendHome)
			{
				_sendHomeStartTimePicker.DateTime = _timesDetailViewModel.PrefilledStartTime is not null ? _timesDetailViewModel.PrefilledStartTime :
													!sendHome.EntryTimeIsLocal ? sendHome.EntryTime : openingHourStartTime;
				_sendHomeEndTimePicker.DateTime = _timesDetailViewModel.PrefilledEndTime is not null ? _timesDetailViewModel.PrefilledEndTime :
													!sendHome.ExitTimeIsLocal ? sendHome.ExitTime : openingHourEndTime;
				_timesDetailViewModel.PrefilledStartTime = _sendHomeStartTimePicker.DateTime;
				_timesDetailViewModel.PrefilledEndTime = _sendHomeEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailNoActivityViewModel noActivity)
			{
				// The no-activity branch ignores and does not update the prefilled times, so a
				// time chosen here is not carried over when another activity type is picked.
				_noActivityStartTimePicker.DateTime = !noActivity.EntryTimeIsLocal ? noActivity.EntryTime : openingHourStartTime;
				_noActivityEndTimePicker.DateTime = !noActivity.ExitTimeIsLocal ? noActivity.ExitTime : openingHourEndTime;
			}

			// Android raises CheckedChange only when the state actually changes. Binding true onto
			// an unchecked switch therefore runs OnSpareTimeActivitySwitchChanged, which shows the
			// spare-time fields and fills them from SpareTimeActivity, while binding the same
			// state runs nothing.
			_spareTimeActivitySwitch.Checked = _timesDetailViewModel.IsSpareTimeSelected;

			_titleToolbar.Text = _timesDetailViewModel.Title;

			// Bind General
			_goWithAccompany.Text = _timesDetailViewModel.TEXT_ACCOMPANY_GO_GOME_WITH_LABEL;
			_childName.Text = _timesDetailViewModel.FullName;
			_remarkField.Text = _timesDetailViewModel.Comment;

			// The activity picker row and the spare-time block are shown only when the view
			// model's flags allow them.
			_statusTypeContainerView.Visibility = _timesDetailViewModel.ShouldShowActivityPicker
				? ViewStates.Visible
				: ViewStates.Gone;

			_spareTimeActivityLayout.Visibility = _timesDetailViewModel.ShouldShowSpareTime
				? ViewStates.Visible
				: ViewStates.Gone;

			// The repeat detail visibility, the checkbox and the end date are all bound from the
			// view model here. After that, OnSelectRepeatedTemplateClicked keeps the visibility
			// and RepeatTemplate in step.
			_repeatedTemplateDetailLayout.Visibility =
				_timesDetailViewModel.RepeatTemplate ? ViewStates.Visible : ViewStates.Gone;
			_repeatedTemplateCheckbox.IsSelected = _timesDetailViewModel.RepeatTemplate;
			_repeatedEndDayPicker.DateTime = _timesDetailViewModel.ExpiresAt;

			await ChangeComeGoActivityVisibility();
		}

		/// <summary>
		/// Every view reference is resolved here before any other method uses it; FindViewById
		/// returns null for an id missing from the layout. Each section list is built only after
		/// both of its members have been looked up, because a list captures the references held
		/// when it is created.
		/// </summary>
		private void BindViews()
		{
			_llRootView = FindViewById<LinearLayout>(Resource.Id.llComeGoDetailTimesActivity);

			_pickUpContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesPickupContainer);
			_pickUpCheckOutContainer = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesPickupCheckoutContainer);
			_goWithContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesGoWithContainer);
			_goWithCheckOutContainer = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesGoWithCheckoutContainer);
			_selfDecideContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesSelfDecidedContainer);
			_sendHomeContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesSendHomeContainer);
			_spareTimeActivityContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesFreeActivityContainer);
			_noActivityContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesNoActivityContainer);

			// Toolbar
			_toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarComeGoDetailTimes);
			// The toolbar buttons and the title are looked up inside the toolbar view rather than
			// in the whole activity layout.
			_leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.mContLeftButton);
			_leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.mTvLeftButton);

			_rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.mContRightButton);
			_rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.mTvRightButton);

			_titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tViewX);

			// Child
			_profilePicture = FindViewById<AulaImageAbbreviation>(Resource.Id.profileImageComeGoDetailTimes);
			_childName = FindViewById<TextView>(Resource.Id.textViewCurrentChildNameComeGoDetailTimes);

			// Loader
			_progressBar = FindViewById<ProgressBar>(Resource.Id.pb_LoadingComeGoDetailtime);

			// Pickup
			_pickupEntryLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesPickupEntryContainer);
			_goWithEntryLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesGoWithEntryContainer);
			_sendHomeEntryLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesSendHomeEntryContainer);
			_selfDecideEntryLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesSelfDecidedEntryContainer);
			_noActivityEntryLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesNoActivityEntryContainer);

			_pickupEntry = FindViewById<TextView>(Resource.Id.textViewDayScheduleArrivalLabelComeGoDetail);
			_pickupExit = FindViewById<TextView>(Resource.Id.textViewDayScheduleDepartureLabelComeGoDetail);
			_pickupAccompany = FindViewById<TextView>(Resource.Id.comeGoPickupAccompanyLabel);
			_pickupStartTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesPickupFromValue);
			_pickupEndTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesPickupToValue);
			_pickupExitWithSelector = FindViewById<AutoCompleteSingleSelectionControl>(
				Resource.Id.comeGoDetailTimesPickupAccompanyValue);
			_pickupLineDivider = FindViewById<View>(Resource.Id.comeGoDetailTimesPickupTimeLine);

			_pickUpLayout = new List<View>()
			{
				_pickUpContainerView,
				_pickupEntryLayout
			};

			// Go With
			_goWithEntry = FindViewById<TextView>(Resource.Id.comeGoDetailTimesGoWithArrivalValue);
			_goWithExit = FindViewById<TextView>(Resource.Id.comeGoDetailTimesGoWithDepartureValue);
			_goWithAccompany = FindViewById<TextView>(Resource.Id.comeGoDetailTimesGoWithLabel);
			_goWithStartTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesGoWithFromValue);
			_goWithEndTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesGoWithToValue);
			_goWithExitWithSelector = FindViewById<AutoCompleteSingleSelectionControl>(
				Resource.Id.comeGoDetailTimesGoWithValue);

			_goWithLayout = new List<View>()
			{
				_goWithContainerView,
				_goWithEntryLayout
			};

			// Self decided
			_selfDecideEntry = FindViewById<TextView>(Resource.Id.comeGoDetailTimesSelfDecidedArrivalValue);
			_selfDecideExitFrom = FindViewById<TextView>(Resource.Id.comeGoDetailTimesSelfDecidedDepartureLabel);
			_selfDecideExitTo = FindViewById<TextView>(Resource.Id.comeGoDetailTimesSelfDecidedDepartureValue);
			_selfDecideEntryTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesSelfDecidedArrivalValue);
			_selfDecideExitFromTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesSelfDecidedDepartureFromValue);
			_selfDecideExitToTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesSelfDecidedDepartureToValue);

			_selfDecideLayout = new List<View>()
			{
				_selfDecideContainerView,
				_selfDecideEntryLayout
			};

			// Send home
			_sendHomeEntry = FindViewById<TextView>(Resource.Id.comeGoDetailTimesSendHomeArrivalValue);
			_sendHomeExit = FindViewById<TextView>(Resource.Id.comeGoDetailTimesSendHomeDepartureLabel);
			_sendHomeStartTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesSendHomeArrivalToValue);
			_sendHomeEndTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesSendHomeDepartureToValue);

			_sendHomeLayout = new List<View>()
			{
				_sendHomeContainerView,
				_sendHomeEntryLayout
			};

			// Spare time
			_spareTimeActivityLayout = FindViewById<LinearLayout>(Resource.Id.comeGoDetailTimesFreeActivityLayout);
			_spareTimeActivitySwitchLabel = FindViewById<TextView>(Resource.Id.freeTimeActivityLabel);
			_spareTimeActivitySwitch = FindViewById<Switch>(Resource.Id.freeTimeActivitySwitch);
			_spareActivityStartTimeText = FindViewById<TextView>(Resource.Id.freeTimeActivityStartTimeText);
			_spareActivityEndTimeText = FindViewById<TextView>(Resource.Id.freeTimeActivityEndTimeText);
			_spareTimeActivityCommentLabel = FindViewById<TextView>(Resource.Id.freeTimeActivityCommentLabel);
			_spareTimeActivityCommentEditText = FindViewById<EditText>(Resource.Id.freeTimeActivityCommentEditText);
			_spareActivityStartTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.freeTimeActivityStartTimePicker);
			_spareActivityEndTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.freeTimeActivityEndTimePicker);
			_spareActivityStartTimeValidationView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.freeTimeActivityStartTimeValidation);
			_spareActivityEndTimeValidationView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.freeTimeActivityEndTimeValidation);

			// No Activity
			_noActivityEntry = FindViewById<TextView>(Resource.Id.comeGoDetailTimesNoActivityArrivalValue);
			_noActivityExit = FindViewById<TextView>(Resource.Id.comeGoDetailTimesNoActivityDepartureValue);
			_noActivityStartTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesNoActivityArrivalValue);
			_noActivityEndTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.dateTimeComeGoDetailTimesNoActivityDepartureValue);

			_noActivityLayout = new List<View>()
			{
				_noActivityContainerView,
				_noActivityEntryLayout
			};

			_remark = FindViewById<TextView>(Resource.Id.textViewDayScheduleRemarkLabelComeGoDetail);
			_remarkField = FindViewById<EditText>(Resource.Id.editTextDayScheduleRemarkValueComeGoDetail);

			_statusTypeContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoStatusTypeContainer);
			_statusTypeLabel = FindViewById<TextView>(Resource.Id.comeGoStatusTypeDetailLabel);
			_statusType = FindViewById<TextView>(Resource.Id.comeGoStatusTypeValue);
			_statusTypeIv = FindViewById<ImageView>(Resource.Id.comeGoStatusTypeIcon);
			_activityPickerContainerView = FindViewById<LinearLayout>(Resource.Id.comeGoStatusTypeSelectableBoxContainer);

			_repeatedTemplateDetailLayout = FindViewById<LinearLayout>(Resource.Id.repeatPresenceTemplateContainer);
			_repeatedTemplateCheckbox = FindViewById<AulaCheckbox>(Resource.Id.comeGoDetailTimesRepeatedWeeklyTemplateSelection);
			_repeatedTemplateTitle = FindViewById<TextView>(Resource.Id.comeGoDetailTimesRepeatedWeeklyTemplateExpiredValueText);
			_repeatedEndDayPicker = FindViewById<DateTimePickerWithClear>(Resource.Id.comeGoDetailTimesRepeatedWeeklyTemplateExpiredValueDatePicker);

			// The wrappers let the validation manager treat each autocomplete control as a
			// validated view. Each wrapper shows its errors in the validation layout attached just
			// below.
			_pickupValidationWrapper = new AulaValidationViewWrapper(_pickupExitWithSelector);
			_goHomeWithValidationWrapper = new AulaValidationViewWrapper(_goWithExitWithSelector);

			var comeGoDetailTimesPickupAccompanyValidationLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.comeGoDetailTimesPickupAccompanyValidation);
			_pickupValidationWrapper.SetupValidationLabel(comeGoDetailTimesPickupAccompanyValidationLayout);

			var comeGoDetailTimesGoWithValidationLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.comeGoDetailTimesGoWithValidation);
			_goHomeWithValidationWrapper.SetupValidationLabel(comeGoDetailTimesGoWithValidationLayout);

			// Opening Hours
			_openingHoursLayout = FindViewById<LinearLayout>(Resource.Id.openingHoursLayout);
			// ClipToOutline makes Android clip the children to this view's outline.
			_openingHoursLayout.ClipToOutline = true;

			_openingHoursImageLayout = FindViewById<RelativeLayout>(Resource.Id.openingHoursImageLayout);
			_openingHoursImageLayout.ClipToOutline = true;

			_openingHoursText = FindViewById<TextView>(Resource.Id.openingHoursTextView);

			_outOfOpeningHoursStartLayout = FindViewById<LinearLayout>(Resource.Id.outOfOpeningHoursStartLayout);
			_outOfOpeningHoursStartText = FindViewById<TextView>(Resource.Id.outOfOpeningHoursTextViewStart);

			_outOfOpeningHoursLayout = FindViewById<LinearLayout>(Resource.Id.outOfOpeningHoursLayout);
			_outOfOpeningHoursText = FindViewById<TextView>(Resource.Id.outOfOpeningHoursTextView);
		}

		/// <summary>
		/// Copies control values into the current activity only. Sections of other types are not
		/// read, so times entered there before switching type are dropped at save. The explicit
		/// casts throw InvalidCastException if a selector holds a value of another type, while a
		/// null selection is stored as null.
		/// </summary>
		private void SaveValuesToViewModel()
		{
			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickupOnly)
			{
				pickupOnly.PickupName = (IControlWithText)_pickupExitWithSelector.SelectedValue;
				pickupOnly.EntryTime = _pickupStartTimePicker.DateTime;
				pickupOnly.ExitTime = _pickupEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeGoHomeWithViewModel goHomeWith)
			{
				goHomeWith.GoHomeWithChild = (ProfileRecipientViewModel)_goWithExitWithSelector.SelectedValue;
				goHomeWith.EntryTime = _goWithStartTimePicker.DateTime;
				goHomeWith.ExitTime = _goWithEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeSelfDeciderViewModel selfDecided)
			{
				selfDecided.EntryTime = _selfDecideEntryTimePicker.DateTime;
				selfDecided.ExitStartTime = _selfDecideExitFromTimePicker.DateTime;
				selfDecided.ExitEndTime = _selfDecideExitToTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailActivityTypeSendHomeViewModel sendHome)
			{
				sendHome.EntryTime = _sendHomeStartTimePicker.DateTime;
				sendHome.ExitTime = _sendHomeEndTimePicker.DateTime;
			}

			if (_timesDetailViewModel.PickingActivity is ParentsTimeDetailNoActivityViewModel noActivity)
			{
				noActivity.EntryTime = _noActivityStartTimePicker.DateTime;
				noActivity.ExitTime = _noActivityEndTimePicker.DateTime;
			}

			// Spare-time values are copied only while the switch is on; otherwise the stored
			// spare-time activity keeps its earlier values.
			if (_timesDetailViewModel.IsSpareTimeSelected)
			{
				_timesDetailViewModel.SpareTimeActivity.StartDate = _spareActivityStartTimePicker.DateTime;
				_timesDetailViewModel.SpareTimeActivity.EndDate = _spareActivityEndTimePicker.DateTime;
				_timesDetailViewModel.SpareTimeActivity.Comment = _spareTimeActivityCommentEditText.Text;
			}

			_timesDetailViewModel.Comment = _remarkField.Text;
			// ExpiresAt takes the picker value as it is, so it is null when the date was cleared
			// or repeat was unticked.
			_timesDetailViewModel.ExpiresAt = _repeatedEndDayPicker.DateTime;
		}

		/// <summary>
		/// LoadConfiguration must finish before BindViewModelToControls, which reads the view
		/// model's times, flags and texts. The progress bar stays visible over loading, binding and
		/// validation setup.
		/// </summary>
		private async Task InitializeData()
		{
			_progressBar.Visibility = ViewStates.Visible;

			await _timesDetailViewModel.LoadConfiguration();
			await BindViewModelToControls();
			AttachValidation();

			_progressBar.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Declared async void as an event handler. The out-of-hours check reads the banners'
		/// current visibility, which CheckOpeningHours and InitOpeningHoursTexts keep up to date.
		/// </summary>
		private async void OnSaveClick(object sender, EventArgs e)
		{
			// Saving is blocked only when an out-of-hours warning is visible and the activity
			// shows both the entry and the pick-up time; if either is hidden the warning does not
			// stop the save.
			if (!_outOfOpeningHoursStartLayout.IsGone() || !_outOfOpeningHoursLayout.IsGone())
			{
				// These are the activity's own flags; HideEntryTime was copied onto the activity
				// from the day view model in AttachValidation.
				if (!_timesDetailViewModel.PickingActivity.HideEntryTime && !_timesDetailViewModel.PickingActivity.HidePickUpTime)
				{
					await OpeningHoursInPresenceTemplateDomainService.ShowOutOfOpeningHoursAlert();
					return;
				}
			}

			// The helper guards against repeated taps starting more than one save; the screen
			// closes only when the update succeeds, otherwise it stays open with the entered
			// values.
			_stressClickHelper.Run(async () =>
			{
				_progressBar.Visibility = ViewStates.Visible;
				// Values are copied from the controls into the view model right before the update,
				// so nothing is written to the view model while the parent is still editing.
				SaveValuesToViewModel();
				// The progress bar is hidden whatever the outcome, before the result is checked.
				var success = await _timesDetailViewModel.UpdateDayPresence();
				_progressBar.Visibility = ViewStates.Gone;

				if (success)
				{
					Finish();
				}
			});
		}

		/// <summary>
		/// Cancel closes without copying control values. Flags that handlers already wrote to the
		/// view model, such as RepeatTemplate, IsSpareTimeSelected and a newly picked
		/// PickingActivity, remain on that object.
		/// </summary>
		private void OnCancelClick(object sender, EventArgs e)
		{
			_stressClickHelper.Run(() =>
			{
				Finish();
			});
		}

		/// <summary>
		/// Validation is detached before events and before the base call, while the view model and
		/// views are still reachable.
		/// </summary>
		protected override void OnDestroy()
		{
			DetachValidation();
			DetachEvents();

			base.OnDestroy();
		}

		/// <summary>
		/// Both out-of-hours banners share one warning text. The banners and the opening-hours box
		/// are recomputed here after every binding, and the box's visibility is decided only after
		/// the HTML remark text has been set.
		/// </summary>
		private async Task InitOpeningHoursTexts()
		{
			_outOfOpeningHoursText.Text = OpeningHoursInPresenceTemplateDomainService.TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT;
			_outOfOpeningHoursStartText.Text = OpeningHoursInPresenceTemplateDomainService.TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT;

			await LoadOpeningHours();
			var isOutsideOpeningHours = IsOutsideOpeningHours();

			// The banners stay hidden for times the view model hides, even if those times are
			// outside opening hours.
			_outOfOpeningHoursStartLayout.Visibility = isOutsideOpeningHours.OutsideEntryTime && !_timesDetailViewModel.HideEntryTime ? ViewStates.Visible : ViewStates.Gone;
			_outOfOpeningHoursLayout.Visibility = isOutsideOpeningHours.OutsideExitTime && !_timesDetailViewModel.HidePickUpTime ? ViewStates.Visible : ViewStates.Gone;

			// The remark is fetched for the institution and ByDate and rendered as HTML; the
			// resulting text of the view is what ShouldShowOpeningHours checks next.
			_openingHoursText.SetHtmlText(await ParentsComeGoViewModel.GetOpeningHoursRemarkText(_timesDetailViewModel.InstitutionCode, _timesDetailViewModel.ByDate, _openingHours));
			// Whether the opening-hours box shows depends on the rendered remark text as well as
			// the loaded hours for the date.
			var shouldShowHours = OpeningHoursInPresenceTemplateDomainService.ShouldShowOpeningHours(_openingHoursText.Text, _openingHours, _timesDetailViewModel.ByDate);
			_openingHoursLayout.Visibility = shouldShowHours ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Keeps only the hour and minute of the parsed string on 0001-01-01, so pickers compare
		/// times of day with no date attached. For example "07:30" gives 0001-01-01 07:30.
		/// DateTime.Parse throws when the string cannot be parsed.
		/// </summary>
		private DateTime HourToDateTime(string hourString)
		{
			DateTime date = DateTime.Parse(hourString);
			// Starting from January 1 of year 1 drops the date part of the parsed value. Seconds
			// are dropped too, so "07:30:45" also gives 07:30.
			DateTime result = new DateTime(1, 1, 1);
			result = result.AddHours(date.Hour);
			return result.AddMinutes(date.Minute);
		}

		/// <summary>
		/// Hours are fetched once per screen and cached; later calls from binding and warning
		/// refresh reuse the cached list. A null result is not cached, so the fetch is tried again
		/// next time.
		/// </summary>
		private async Task LoadOpeningHours()
		{
			if (_openingHours == null)
			{
				// GetStartOfDate and GetEndOfDate limit the request to ByDate's own day.
				_openingHours = await ParentsComeGoViewModel.GetOpeningHours(
					_timesDetailViewModel.InstitutionCode,
					_timesDetailViewModel.ByDate.GetStartOfDate(),
					_timesDetailViewModel.ByDate.GetEndOfDate());
			}
		}

		/// <summary>
		/// Returns whether the entry or exit time of the visible activity lies outside the opening
		/// hours for ByDate and colours the offending pickers red. With no loaded hours, nothing is
		/// flagged. When more than one container is visible, the section checked last decides the
		/// result.
		/// </summary>
		private (bool OutsideEntryTime, bool OutsideExitTime) IsOutsideOpeningHours()
		{
			if (_openingHours == null)
				return (false, false);

			bool outsideEntryTimes = false;
			bool outsideExitTimes = false;

			// selectedDay can be null when no entry matches the date; that null is passed on to
			// the domain service as it is.
			OpeningHoursDto selectedDay = _openingHours.FirstOrDefault(oh => oh.Date == _timesDetailViewModel.ByDate.Date);

			// Each section is checked only while visible and only when all its times are set, so a
			// cleared picker leaves the previous colours and flags unchanged.
			if (_pickUpContainerView.IsVisible())
			{
				// GetValueOrDefault below never falls back to a default, because both values were
				// just checked for null.
				if (_pickupEndTimePicker.DateTime != null && _pickupStartTimePicker.DateTime != null)
				{
					(outsideEntryTimes, bool outsideExitTimesTemp, _) = OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(
						selectedDay, _pickupStartTimePicker.DateTime.GetValueOrDefault(), _pickupEndTimePicker.DateTime.GetValueOrDefault());

					// The deconstruction writes the entry flag straight into the outer variable
					// and the exit flag through a temporary; the third item is unused for a
					// two-time check.
					outsideExitTimes = outsideExitTimesTemp;

					_pickupEndTimePicker.SetTextColor(Resources.GetColor(outsideExitTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
					_pickupStartTimePicker.SetTextColor(Resources.GetColor(outsideEntryTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
				}
			}

			// Unlike the pickup check, go-home-with also requires its checkout container to be
			// visible. When HidePickUpTime hides that container, neither go-home-with time is
			// checked or recoloured.
			if (_goWithContainerView.IsVisible() && _goWithCheckOutContainer.IsVisible())
			{
				if (_goWithEndTimePicker.DateTime != null && _goWithStartTimePicker.DateTime != null)
				{
					(outsideEntryTimes, bool outsideExitTimesTemp, _) = OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(
						selectedDay, _goWithStartTimePicker.DateTime.GetValueOrDefault(), _goWithEndTimePicker.DateTime.GetValueOrDefault());

					outsideExitTimes = outsideExitTimesTemp;

					_goWithEndTimePicker.SetTextColor(Resources.GetColor(outsideExitTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
					_goWithStartTimePicker.SetTextColor(Resources.GetColor(outsideEntryTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
				}
			}

			// The three-time overload returns separate flags for departure-from and departure-to,
			// so each departure picker is coloured on its own.
			if (_selfDecideContainerView.IsVisible())
			{
				if (_selfDecideEntryTimePicker.DateTime != null && _selfDecideExitFromTimePicker.DateTime != null
					 && _selfDecideExitToTimePicker.DateTime != null)
				{
					(outsideEntryTimes, bool outsideExitTimesFromTemp, bool outsideExitTimesToTemp) =
							OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(selectedDay,
							_selfDecideEntryTimePicker.DateTime.GetValueOrDefault(), _selfDecideExitFromTimePicker.DateTime.GetValueOrDefault(), _selfDecideExitToTimePicker.DateTime.GetValueOrDefault());

					_selfDecideExitFromTimePicker.SetTextColor(Resources.GetColor(outsideExitTimesFromTemp ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
					_selfDecideExitToTimePicker.SetTextColor(Resources.GetColor(outsideExitTimesToTemp ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
					_selfDecideEntryTimePicker.SetTextColor(Resources.GetColor(outsideEntryTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));

					// For the self-decided range the exit counts as outside if either the "from"
					// or the "to" departure time is outside the opening hours.
					outsideExitTimes = outsideExitTimesFromTemp || outsideExitTimesToTemp;
				}
			}

			// The send-home container is hidden when HidePickUpTime is set, so in that case these
			// times are not checked.
			if (_sendHomeContainerView.IsVisible())
			{
				if (_sendHomeEndTimePicker.DateTime != null && _sendHomeStartTimePicker.DateTime != null)
				{
					(outsideEntryTimes, bool outsideExitTimesTemp, _) = OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(
						selectedDay, _sendHomeStartTimePicker.DateTime.GetValueOrDefault(), _sendHomeEndTimePicker.DateTime.GetValueOrDefault());

					outsideExitTimes = outsideExitTimesTemp;

					_sendHomeEndTimePicker.SetTextColor(Resources.GetColor(outsideExitTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
					_sendHomeStartTimePicker.SetTextColor(Resources.GetColor(outsideEntryTimes ? Resource.Color.aulaRed : Resource.Color.logoBlack, Theme));
				}
			}

			// Every branch overwrites the outer flags, so a later visible section replaces an
			// earlier section's result. A section skipped because of a cleared picker contributes
			// nothing, so an earlier section's flags, or false, are returned instead.
			return (outsideEntryTimes, outsideExitTimes);
		}

		/// <summary>
		/// Handler for every time picker's change event. It reuses the cached hours without
		/// reloading them and applies the same banner rule as InitOpeningHoursTexts, so an
		/// out-of-hours value for an entry or pick-up time that the view model hides never shows a
		/// banner.
		/// </summary>
		private void CheckOpeningHours()
		{
			var isOutsideOpeningHours = IsOutsideOpeningHours();
			_outOfOpeningHoursStartLayout.Visibility = isOutsideOpeningHours.OutsideEntryTime && !_timesDetailViewModel.HideEntryTime ? ViewStates.Visible : ViewStates.Gone;
			_outOfOpeningHoursLayout.Visibility = isOutsideOpeningHours.OutsideExitTime && !_timesDetailViewModel.HidePickUpTime ? ViewStates.Visible : ViewStates.Gone;
		}
	}
}
