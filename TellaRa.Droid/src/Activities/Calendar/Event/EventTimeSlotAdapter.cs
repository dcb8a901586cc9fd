/*
 * Binds a list of conversation meeting time slots to a RecyclerView, one row per
 * ConversationMeetingTimeslotViewModel, and each row edits a date, a start time, an end time and a
 * resource. The adapter owns the list, appends rows through NewRow and reports delete taps as
 * RemoveItemClick with the row's position. On every bind a holder detaches its handlers, loads the
 * controls from its slot model, subscribes the controls to that model's validation manager and
 * reattaches the handlers. Date and time edits pass through the model's IsOkToChangeDateTime
 * check: accepted values are copied into the model and rejected ones are put back from it. After
 * that check the adapter's callbacks are raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Calendar.Resource;
using I18NPortable;
using Action = System.Action;

namespace TellaRa.Droid.Activities.Calendar.Event
{
	public class EventTimeSlotAdapter : RecyclerView.Adapter
	{
		private readonly Context _context;
		private const int TimeSlotViewType = 0;
		private const int NoItemViewType = 1;

		public event EventHandler<int> RemoveItemClick;
		/// <summary>
		/// The adapter's backing list; NewRow notifies the RecyclerView of insertions, but changes
		/// made to the list directly are not signalled unless the caller notifies the adapter.
		/// </summary>
		public List<ConversationMeetingTimeslotViewModel> MeetingTimeslotViewModels = new List<ConversationMeetingTimeslotViewModel>();
		/// <summary>
		/// Both callbacks are copied into each holder when it is created, so assigning them after
		/// holders exist does not reach those holders.
		/// </summary>
		public EventHandler OnTimeslotDateChanged;
		public Action OnTimeSlotStartOrEndTimeChanged;

		public EventTimeSlotAdapter(Context context) : base()
		{
			_context = context;
		}

		/// <summary>
		/// Passed to every holder on bind and used there as the institution for location
		/// autocomplete queries.
		/// </summary>
		public InstitutionViewModel InstitutionViewModel { get; set; }
		
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var viewHolder = holder as EventTimeSlotViewHolder;
			ConversationMeetingTimeslotViewModel viewModel = MeetingTimeslotViewModels[position];
			viewHolder.SetupData(viewModel, InstitutionViewModel, position);
		}

		void OnRemoveItemClick(int position)
		{
			// The position comes from the holder's Position at tap time; removing the row is left
			// to the subscriber.
			RemoveItemClick?.Invoke(this, position);
		}

		public void NewRow(ConversationMeetingTimeslotViewModel viewModel)
		{
			MeetingTimeslotViewModels.Add(viewModel);
			// For example, with two slots the new one lands at index 2 and only that row is
			// announced as inserted.
			NotifyItemInserted(MeetingTimeslotViewModels.Count() - 1);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.event_create_time_slot_item_adapter, parent, false);
			// The holder receives OnRemoveItemClick as its delete listener, and the same row
			// layout is inflated for every view type.
			var vh = new EventTimeSlotViewHolder(_context, view, OnRemoveItemClick)
			{
				OnTimeslotDateChanged = OnTimeslotDateChanged,
				OnTimeSlotStartOrEndTimeChanged = OnTimeSlotStartOrEndTimeChanged
			};
			
			return vh;
		}

		public override int GetItemViewType(int position)
		{
			if (position == 0 && !MeetingTimeslotViewModels.Any())
			{
				return NoItemViewType;
			}

			return TimeSlotViewType;
		}

		public override int ItemCount
		{
			get
			{
				if(!MeetingTimeslotViewModels.Any())
				{
					return 0;
				}
				return MeetingTimeslotViewModels.Count();
			}
		}

		/// <summary>
		/// One row bound to a single slot model; the RecyclerView rebinds the same holder to other
		/// slots as it recycles it, so all per-slot state is replaced in SetupData.
		/// </summary>
		public class EventTimeSlotViewHolder : RecyclerView.ViewHolder
		{
			protected LinearLayout EventTimeslotLayout;
			protected TextView TvDate;
			protected DateTimePickerEditor DtpDate;
			protected RelativeLayout DeleteRowLayout;
			protected ViewGroup ImgDeleteContainerView;
			protected TextView TvFromTime;
			protected TextView TvToTime;
			protected DateTimePickerEditor DtpFromTime;
			protected DateTimePickerEditor DtpToTime;

			AulaValidationErrorTextLayout _dateTimeValidationView;
			protected TextView TvLocale;
			protected AutoCompleteSingleSelectionControl AutoCompleteResources;
			public EventHandler OnTimeslotDateChanged;
			public Action OnTimeSlotStartOrEndTimeChanged;
			InstitutionViewModel _institutionViewModel;
			ConversationMeetingTimeslotViewModel _meetingTimeslotViewModel;
			/// <summary>
			/// Set while InnerOnDateTimeChanged awaits the model's check; the change handlers
			/// return at once while it is set, so an edit is not processed twice, nor is any change
			/// event raised by writing model values back into the pickers.
			/// </summary>
			bool _isInnerOnDateTimeChangedRunning;
			
			public EventTimeSlotViewHolder(Context context, View v, Action<int> listener) : base(v)
			{
				EventTimeslotLayout = v.FindViewById<LinearLayout>(Resource.Id.event_time_slot_layout);
				TvDate = v.FindViewById<TextView>(Resource.Id.tvDateTimeDateLabel);
				DtpDate = v.FindViewById<DateTimePickerEditor>(Resource.Id.dtpDateTimeDateEditor);
				DtpDate.PickerType = DateTimePickerType.Date;

				ImgDeleteContainerView = v.FindViewById<ViewGroup>(Resource.Id.imgDeleteRowContainer);
				DeleteRowLayout = v.FindViewById<RelativeLayout>(Resource.Id.deleteRowLayout);

				TvFromTime = v.FindViewById<TextView>(Resource.Id.tvDateTimeStartTimeLabel);
				DtpFromTime = v.FindViewById<DateTimePickerEditor>(Resource.Id.dtpDateTimeStartTimeEditor);
				DtpFromTime.PickerType = DateTimePickerType.Time;
				TvToTime = v.FindViewById<TextView>(Resource.Id.tvDateTimeEndTimeLabel);
				DtpToTime = v.FindViewById<DateTimePickerEditor>(Resource.Id.dtpDateTimeEndTimeEditor);
				DtpToTime.PickerType = DateTimePickerType.Time;

				_dateTimeValidationView = v.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.errorFieldDatetimeSelector);

				TvLocale = v.FindViewById<TextView>(Resource.Id.tvLocalizationLabel);

				AutoCompleteResources = v.FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.autoCompleteResources);
				AutoCompleteResources.AllowFreeText = true;
				AutoCompleteResources.MinimumLength = 0;
				// Free text and a minimum length of 0 are set before the helper wires
				// GetLocationData as the suggestion source.
				AutoCompleteSingleSelectionControlHelpers.SetupResourceAutoCompleteSingleSelection(AutoCompleteResources, GetLocationData);
				
				DtpFromTime.MinimumDateText = "CALENDAR_ALERT_INVALID_TIMESLOT".Translate();
				DtpToTime.MinimumDateText = "CALENDAR_ALERT_INVALID_TIMESLOT".Translate();

				// The two time pickers are linked: start is constrained as smaller than end and
				// end as greater than start, both with the slot model's MinuteDifference.
				DtpFromTime.RelatedDatePickerParams = new[]
				{
					new RelatedDatePickerParams
					{
						RelatedDatePicker = DtpToTime,
						ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
						MinuteDifference = ConversationMeetingTimeslotViewModel.MinuteDifference
					}
				};

				DtpToTime.RelatedDatePickerParams = new[]
				{
					new RelatedDatePickerParams
					{
						RelatedDatePicker = DtpFromTime,
						ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
						MinuteDifference = ConversationMeetingTimeslotViewModel.MinuteDifference
					}
				};

				TvDate.Text = ConversationMeetingTimeslotViewModel.DATE_LABEL_TEXT;
				TvFromTime.Text = ConversationMeetingTimeslotViewModel.START_TIME_LABEL_TEXT;
				TvToTime.Text = ConversationMeetingTimeslotViewModel.END_TIME_LABEL_TEXT;
				TvLocale.Text = ConversationMeetingTimeslotViewModel.RESOURCE_LABEL_TEXT;

				// Position is read when tapped, so the reported index follows the row the holder
				// is bound to at that moment.
				ImgDeleteContainerView.Click += (sender, e) => { listener?.Invoke(Position); };
				SetupValidationSubscription(v);
				SetStaticAccessibility();
			}

			private void SetStaticAccessibility()
			{
				ImgDeleteContainerView.ContentDescription = ConversationMeetingTimeslotViewModel.ACCESS_DELETE_TIMESLOT_BTN_TXT;
				// The label points screen readers to the inner text field, while the wrapper
				// control itself is marked not important for accessibility.
				TvLocale.LabelFor = AutoCompleteResources.AutoCompleteTextField.Id;
				AutoCompleteResources.ImportantForAccessibility = ImportantForAccessibility.No;
			}

			public void SetupValidationSubscription(View v)
			{
				AutoCompleteResources.SetupValidation(v.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.tilLocalization));
			}

			private void RegisterEvents()
			{
				DtpDate.OnDateTimeChanged += OnDateChanged;
				DtpFromTime.OnDateTimeChanged += OnFromTimeChanged;
				DtpToTime.OnDateTimeChanged += OnToTimeChanged;
				AutoCompleteResources.OnSelectionChanged += OnResourceChanged;
			}

			private void DetachEvents()
			{
				DtpDate.OnDateTimeChanged -= OnDateChanged;
				DtpFromTime.OnDateTimeChanged -= OnFromTimeChanged;
				DtpToTime.OnDateTimeChanged -= OnToTimeChanged;
				AutoCompleteResources.OnSelectionChanged -= OnResourceChanged;
			}

			private async Task<IEnumerable<IAutoCompleteGroupData<ResourceViewModel>>> GetLocationData(string text, CancellationToken ctoken)
			{
				// Uses the fields set by the latest SetupData, so suggestions follow the slot and
				// institution the holder is currently bound to.
				return await _meetingTimeslotViewModel.GetLocationAutoCompleteData(text, _institutionViewModel, ctoken);
			}

			public void SetupData(ConversationMeetingTimeslotViewModel meetingTimeslotViewModel, InstitutionViewModel institutionViewModel, int index)
			{
				_institutionViewModel = institutionViewModel;
				_meetingTimeslotViewModel = meetingTimeslotViewModel;
				// For index 2 the row is described as MeetingTimeslotCell_2.
				EventTimeslotLayout.ContentDescription = $"MeetingTimeslotCell_{index}";

				// Handlers are detached here and reattached at the end of SetupData, so a recycled
				// holder never has them twice and values loaded into the controls are not handled
				// as user edits.
				DetachEvents();
				SetupData();
			}

			private void SetupData()
			{
				if (_meetingTimeslotViewModel != null)
				{
					// Slots being edited keep their date and times fixed and cannot be deleted;
					// other slots get these controls enabled again on a recycled holder.
					if (_meetingTimeslotViewModel.IsEditing)
					{
						DeleteRowLayout.Visibility = ViewStates.Gone;
						DtpDate.Enabled = false;
						DtpFromTime.Enabled = false;
						DtpToTime.Enabled = false;
						DtpDate.SetDisableBackgroundColor();
						DtpFromTime.SetDisableBackgroundColor();
						DtpToTime.SetDisableBackgroundColor();
					}
					else
					{
						DeleteRowLayout.Visibility = ViewStates.Visible;
						DtpDate.Enabled = true;
						DtpFromTime.Enabled = true;
						DtpToTime.Enabled = true;
					}

					// The date picker's minimum is now, while both time pickers start from the
					// slot model's initial minimum; a later accepted date change replaces that
					// through UpdateMinimumDateForStartAndEndTimeEditor.
					var currentDateTime = DateTime.Now;
					DtpDate.MinimumDate = currentDateTime;
					DtpFromTime.MinimumDate = DtpToTime.MinimumDate = _meetingTimeslotViewModel.InitialMinimumTimeSlotDate;

					BindDateFromModelToControls();
					AutoCompleteResources.SelectedValue = _meetingTimeslotViewModel.Resource;
				}

				// Runs after loading so that the resource field's enabled state matches
				// ShouldEnablePickingResource for the newly bound slot.
				SetEnableStatusOfLocationEditor();
				RegisterEvents();

				//Validation
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(_dateTimeValidationView, nameof(_meetingTimeslotViewModel.Date));
				// The shared error view subscribes to every date and time rule so that any such
				// error shows in one place; below, each picker also subscribes to its own
				// property, and both time pickers to the end-after-start rule.
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(_dateTimeValidationView, nameof(_meetingTimeslotViewModel.StartTime));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(_dateTimeValidationView, nameof(_meetingTimeslotViewModel.EndTime));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(_dateTimeValidationView, nameof(_meetingTimeslotViewModel.IsEndTimeAfterStartTimeValidation));

				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(DtpDate, nameof(_meetingTimeslotViewModel.Date));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(DtpFromTime, nameof(_meetingTimeslotViewModel.StartTime));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(DtpFromTime, nameof(_meetingTimeslotViewModel.IsEndTimeAfterStartTimeValidation));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(DtpToTime, nameof(_meetingTimeslotViewModel.EndTime));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(DtpToTime, nameof(_meetingTimeslotViewModel.IsEndTimeAfterStartTimeValidation));
				_meetingTimeslotViewModel.ControlValidationManager.SubscribeValidation(AutoCompleteResources, nameof(_meetingTimeslotViewModel.Resource));
			}

			private async void OnToTimeChanged()
			{
				// A change raised while an earlier one is still being checked is dropped.
				if (_isInnerOnDateTimeChangedRunning)
				{
					return;
				}

				var isSuccess = await InnerOnDateTimeChanged();

				// Start and end listeners hear only about accepted changes, and the resource
				// field's enabled state is refreshed.
				if (isSuccess)
				{
					OnTimeSlotStartOrEndTimeChanged?.Invoke();
					SetEnableStatusOfLocationEditor();
				}
			}

			private async void OnFromTimeChanged()
			{
				if (_isInnerOnDateTimeChangedRunning)
				{
					return;
				}

				var isSuccess = await InnerOnDateTimeChanged();

				if (isSuccess)
				{
					OnTimeSlotStartOrEndTimeChanged?.Invoke();
					SetEnableStatusOfLocationEditor();
				}
			}

			private async void OnDateChanged()
			{
				if (_isInnerOnDateTimeChangedRunning)
				{
					return;
				}

				var isSuccess = await InnerOnDateTimeChanged();
				// Unlike the time handlers, this raises the date listener whether or not the
				// change was accepted.
				OnTimeslotDateChanged?.Invoke(this, null);

				if (isSuccess)
				{
					UpdateMinimumDateForStartAndEndTimeEditor();
					SetEnableStatusOfLocationEditor();
				}
			}

			private void UpdateMinimumDateForStartAndEndTimeEditor()
			{
				// With no value from the model, the pickers keep their previous minimum.
				if (_meetingTimeslotViewModel.MinimumDateForStartAndEndTimeEditor != null)
				{
					DtpFromTime.MinimumDate = DtpToTime.MinimumDate = _meetingTimeslotViewModel.MinimumDateForStartAndEndTimeEditor.Value;
				}
			}

			private void SetEnableStatusOfLocationEditor()
			{
				AutoCompleteResources.Enabled = _meetingTimeslotViewModel.ShouldEnablePickingResource;
			}

			/// <summary>
			/// Asks the slot model whether the edit may stand. If it may, any selected resource is
			/// cleared when the model says it must be rechecked, and the picker values are copied
			/// into the model. If not, the pickers are reset from the model, so a start time moved
			/// from 10:00 to 11:00 shows 10:00 again. The guard is cleared before the result is
			/// returned.
			/// </summary>
			private async Task<bool> InnerOnDateTimeChanged()
			{
				_isInnerOnDateTimeChangedRunning = true;

				bool isSuccess = await _meetingTimeslotViewModel.IsOkToChangeDateTime();

				if (isSuccess)
				{
					if (_meetingTimeslotViewModel.IsNeedToCheckResource)
					{
						AutoCompleteResources.SelectedValue = null;
					}

					BindDateFromControlsToViewModel();
				}
				else
				{
					BindDateFromModelToControls();
				}

				_isInnerOnDateTimeChangedRunning = false;
				return isSuccess;
			}

			private void BindDateFromModelToControls()
			{
				DtpDate.DateTime = _meetingTimeslotViewModel.Date;
				// Model times are TimeSpans converted into DateTime values for the time pickers; a
				// null time gives the picker a null value.
				DtpFromTime.DateTime = _meetingTimeslotViewModel.StartTime == null ? null : DateUtils.ConvertTimespanToDateTime(_meetingTimeslotViewModel.StartTime.Value);
				DtpToTime.DateTime = _meetingTimeslotViewModel.EndTime == null ? null : DateUtils.ConvertTimespanToDateTime(_meetingTimeslotViewModel.EndTime.Value);
			}

			private void BindDateFromControlsToViewModel()
			{
				_meetingTimeslotViewModel.Date = DtpDate.DateTime;
				// The reverse conversion turns each picker's DateTime into the model's TimeSpan,
				// and a picker with no value gives null.
				_meetingTimeslotViewModel.StartTime = DtpFromTime.DateTime == null ? null : DateUtils.ConvertDateToTimeSpan(DtpFromTime.DateTime.Value);
				_meetingTimeslotViewModel.EndTime = DtpToTime.DateTime == null ? null : DateUtils.ConvertDateToTimeSpan(DtpToTime.DateTime.Value);
			}

			private void OnResourceChanged(object sender, EventArgs e)
			{
				var autocompleteTextView = (sender as AutoCompleteSingleSelectionControl);
				// A selected value that is not a ResourceViewModel is stored as null.
				_meetingTimeslotViewModel.Resource = autocompleteTextView.SelectedValue as ResourceViewModel;
			}
		}
	}
}
