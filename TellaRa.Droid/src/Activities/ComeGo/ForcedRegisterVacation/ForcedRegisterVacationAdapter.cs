/*
 * Shows vacation dates grouped by week in a sectioned RecyclerView, backed by a
 * ForcedRegisterVacationViewModel whose VacationDateList is read by index path for counts, view
 * types and binding. Each section gets a header row with month and week number. Its rows are
 * either closed-day rows or editable rows with coming/not-coming radio buttons and entry/exit time
 * pickers. An editable row writes user changes into its VacationDateRegisterViewModel, asks the
 * view model to carry the change between the section's whole-week row and its day rows, and then
 * tells this adapter to rebind the rows that changed. Validation is attached per bound row through
 * that row model's ControlValidationManager and detached again when the holder is rebound to
 * another row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.Utils.ValidationPattern.Helpers;

using TellaRa.Droid.Views.AulaValidationField;

using TellaRa.ViewModels;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.DomainService.ComeGo;
using I18NPortable;

namespace TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation
{
    /// <summary>
    /// Section adapter whose base class turns section/row index paths into flat RecyclerView
    /// positions. Sections map to weeks in VacationDateList and rows map to that week's
    /// VacationDates.
    /// </summary>
    public class ForcedRegisterVacationAdapter : RecycleViewSectionAdapter
    {
        readonly ForcedRegisterVacationViewModel _viewModel;
        /// <summary>
        /// Passed to every content row on bind. False disables the radio buttons and pickers and
        /// dims the row.
        /// </summary>
        public bool _isEditMode;

        /// <summary>
        /// Read only when a content holder is created. The listener must be set before the first
        /// holders are inflated, or those holders keep the earlier value.
        /// </summary>
        private Action _checkedValueChanged;

        public ForcedRegisterVacationAdapter(ForcedRegisterVacationViewModel viewModel, bool isEditMode = true)
        {
            _viewModel = viewModel;
            _isEditMode = isEditMode;
        }

        /// <summary>
        /// Returns the view model's own list, not a copy, so the week filtering in cell binding
        /// sees the current state.
        /// </summary>
        private List<VacationDateRegisterViewModel> GetVacationDates(int section)
        {
            return _viewModel.VacationDateList[section].VacationDates;
        }

        /// <summary>
        /// Section and row indexes are used without range checks. VacationDateList must not shrink
        /// unless the adapter is notified.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            return _viewModel.VacationDateList[section].VacationDates.Count;
        }

        public override int SectionCount()
        {
            return _viewModel.VacationDateList.Count;
        }

        /// <summary>
        /// Closed-day rows get only their date model. Any holder that is neither a closed-day nor a
        /// content holder is left unbound.
        /// </summary>
        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            if (holder is ForcedRegisterVacationCloseDayViewHolder closeDayViewHolder)
            {
                closeDayViewHolder.BindData(_viewModel
                    .VacationDateList[indexPath.Section]
                    .VacationDates[indexPath.Row]);

                return;
            }
            if (holder is not ForcedRegisterVacationContentViewHolder contentViewHolder)
            {
                return;
            }

            var vacationDate = _viewModel
                    .VacationDateList[indexPath.Section]
                    .VacationDates[indexPath.Row];

            // All rows of the section except the whole-week row. Closed days are counted too,
            // because only IsWholeWeekSelection is filtered.
            var dayCellsInWeek = GetVacationDates(indexPath.Section)
                .Where(date => !date.IsWholeWeekSelection).ToList();

            // True only for the whole-week row of a section with exactly five day rows, and only
            // when that row is marked as coming.
            var dayCellFromAllDayEnabledWeek =
                (dayCellsInWeek.Count == 5 &&
                 vacationDate != null &&
                 vacationDate.IsWholeWeekSelection &&
                 vacationDate.IsComing == true);

            if (dayCellFromAllDayEnabledWeek)
            {
                var first = dayCellsInWeek.First();
                // Fills an empty whole-week entry time from the day rows, but only if all five
                // share the same non-null time. Example: five rows at 08:00 and a null week time
                // gives 08:00, while one row at 09:00 leaves it null. A time already set on the
                // whole-week row is never overwritten. Count 5 guarantees First() does not throw.
                vacationDate.EntryTime = vacationDate.EntryTime
                                       == null && first?.EntryTime != null &&
                                       dayCellsInWeek.All(date => date.EntryTime == first.EntryTime)
                    ? first.EntryTime
                    : vacationDate.EntryTime;

                vacationDate.ExitTime = vacationDate.ExitTime == null && first?.ExitTime != null &&
                                        dayCellsInWeek.All(date => date.ExitTime == first.ExitTime)
                    ? first.ExitTime
                    : vacationDate.ExitTime;
            }

            // Whether times are required comes from the page-level view model, not from the row.
            contentViewHolder.BindData(indexPath,
                vacationDate,
                _viewModel.IsPresenceTimesRequired, _isEditMode);
        }



        /// <summary>
        /// Assumes every section view type produces a header holder. Any other holder type makes
        /// the cast throw.
        /// </summary>
        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            var headerViewHolder = (ForcedRegisterVacationHeaderViewHolder)holder;
            headerViewHolder.BindData(_viewModel.VacationDateList[section]);
        }

        public override int GetItemViewTypeForCell(IndexPath position)
        {
            // Closed days get their own layout and holder, and every other row uses the editable
            // layout.
            return _viewModel.VacationDateList[position.Section].VacationDates[position.Row].IsCloseDay
                ? (int)ForcedRegisterVacationAdapterViewType.CloseDay
                : (int)ForcedRegisterVacationAdapterViewType.Default;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            if (viewType == (int)ForcedRegisterVacationAdapterViewType.CloseDay)
            {
                // attachToRoot is false because RecyclerView attaches item views itself.
                var closeDayCellView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.forced_register_vacation_cell_close_day, parent, attachToRoot: false);
                return new ForcedRegisterVacationCloseDayViewHolder(closeDayCellView);
            }
            else 
            {
                var rootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.forced_register_vacation_cell, parent, attachToRoot: false);
                // The holder receives the adapter so it can request rebinds of other rows after
                // cross-row updates.
                return new ForcedRegisterVacationContentViewHolder(this, _viewModel, rootView, _checkedValueChanged);
            }

        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            var rootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.forced_register_vacation_cell_header, parent, attachToRoot: false);
            return new ForcedRegisterVacationHeaderViewHolder(rootView);
        }

        /// <summary>
        /// Only holders created after this call receive the new callback.
        /// </summary>
        public void SetOnCheckedChangedListener(Action checkedChangedEvent)
        {
            _checkedValueChanged = checkedChangedEvent;
        }

        /// <summary>
        /// Editable day or whole-week row. Through IControlWithValidation it receives validation
        /// results in IsValid and shows them as the row border.
        /// </summary>
        public class ForcedRegisterVacationContentViewHolder : RecyclerView.ViewHolder, IControlWithValidation
        {
            /// <summary>
            /// The row currently bound to this holder. It is replaced on every BindData as
            /// RecyclerView recycles the holder.
            /// </summary>
            VacationDateRegisterViewModel _vacationDate;
            readonly ForcedRegisterVacationAdapter _forcedRegisterVacationAdapter;
            readonly ForcedRegisterVacationViewModel _forcedRegisterVacationViewModel;

            /// <summary>
            /// Index path of the bound row. It identifies the section for whole-week propagation
            /// and the row for the day-row sync lookup.
            /// </summary>
            private IndexPath _indexPath;

            View _radioBtnLayout;
            private TextView _dateLabel;
            private RadioButton _comingRadioButton;
            private RadioButton _notComingRadioButton;
            private ViewGroup _isComingPickerLayout;
            private TextView _startDateLabel;
            private DateTimePickerLabelEditor _startDateEditor;
            private TextView _endDateLabel;
            private DateTimePickerLabelEditor _endDateEditor;

            /// <summary>
            /// These three error views and the two pickers are subscribed to validation properties
            /// of the bound row model in SetupValidation.
            /// </summary>
            private AulaValidationErrorTextLayout _presenceTimesValidationFieldErrorView;
            private AulaValidationErrorTextLayout _presenceTimesOpeningHoursValidationFieldErrorView;
            private AulaValidationErrorTextLayout _presenceTimesExitBeforeEntryErrorView;

            private Action _checkedValueChanged;

            LinearLayout _openingHoursLayout;
            TextView _openingHoursText;

            /// <summary>
            /// Set on bind. It decides whether the time pickers are shown when the row is marked as
            /// coming.
            /// </summary>
            bool _isPresenceTimeRequired;

            /// <summary>
            /// Looks up the views once and sets static texts and the time-only picker mode. Change
            /// callbacks are not attached here; SetDataForIsComing attaches them on every bind.
            /// </summary>
            public ForcedRegisterVacationContentViewHolder(ForcedRegisterVacationAdapter forcedRegisterVacationAdapter,
                ForcedRegisterVacationViewModel forcedRegisterVacationViewModel, View itemView, Action checkedChangedAction) : base(itemView)
            {
                _forcedRegisterVacationAdapter = forcedRegisterVacationAdapter;
                _forcedRegisterVacationViewModel = forcedRegisterVacationViewModel;

                _radioBtnLayout = itemView.FindViewById<LinearLayout>(Resource.Id.ForcedRegisterVacationRadioBtnLayout);
                _dateLabel = itemView.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellDateLabel);
                _comingRadioButton = itemView.FindViewById<RadioButton>(Resource.Id.ForcedRegisterVacationCellComingRadioButton);
                _notComingRadioButton = itemView.FindViewById<RadioButton>(Resource.Id.ForcedRegisterVacationCellNotComingRadioButton);
                _isComingPickerLayout = itemView.FindViewById<ViewGroup>(Resource.Id.ForcedRegisterVacationCellEntryAndExitLayout);
                _startDateLabel = itemView.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellStartDateLabel);
                _startDateEditor = itemView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.ForcedRegisterVacationCellStartDateEditor);
                _endDateLabel = itemView.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellEndDateLabel);
                _endDateEditor = itemView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.ForcedRegisterVacationCellEndDateEditor);

                _openingHoursLayout = itemView.FindViewById<LinearLayout>(Resource.Id.ForcedRegisterVacationCellOpeningHoursLayout);
                _openingHoursText = itemView.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellOpeningHoursText);

                _presenceTimesValidationFieldErrorView =
                    itemView.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.ForecedRegisterVacationCellPresenceTimesValidation_FieldErrorView);
                _presenceTimesOpeningHoursValidationFieldErrorView =
                    itemView.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.ForecedRegisterVacationCellPresenceTimesOpeningHoursValidation_FieldErrorView);
                _presenceTimesExitBeforeEntryErrorView =
                    itemView.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.ForecedRegisterVacationCellPresenceTimesExitTimeBeforeEntryTime_FieldErrorView);


                _startDateLabel.Text = VacationDateRegisterViewModel.START_DATE_TITLE;
                _endDateLabel.Text = VacationDateRegisterViewModel.END_DATE_TITLE;

                _startDateLabel.ContentDescription = VacationDateRegisterViewModel.START_DATE_ACCESS_TITLE;
                _endDateLabel.ContentDescription = VacationDateRegisterViewModel.END_DATE_ACCESS_TITLE;

                _comingRadioButton.Text = VacationDateRegisterViewModel.COMING_RADIO_BUTTON_TEXT;
                _notComingRadioButton.Text = VacationDateRegisterViewModel.NOT_COMING_RADIO_BUTTON_TEXT;
                
                _checkedValueChanged = checkedChangedAction;

                _startDateEditor.PickerType = DateTimePickerType.Time;
                _endDateEditor.PickerType = DateTimePickerType.Time;
            }

            /// <summary>
            /// Paired with UnRegisterCallbacks. Every attach is preceded by a detach, so handlers
            /// never stack up across rebinds.
            /// </summary>
            private void RegisterCallbacks()
            {
                _startDateEditor.OnDateTimeChanged += OnStartDateChanged;
                _endDateEditor.OnDateTimeChanged += OnEndDateChanged;
                _notComingRadioButton.CheckedChange += OnNotComingCheckedChanged;
                _comingRadioButton.CheckedChange += OnComingCheckedChanged;
            }

            private void UnRegisterCallbacks()
            {
                _startDateEditor.OnDateTimeChanged -= OnStartDateChanged;
                _endDateEditor.OnDateTimeChanged -= OnEndDateChanged;
                _notComingRadioButton.CheckedChange -= OnNotComingCheckedChanged;
                _comingRadioButton.CheckedChange -= OnComingCheckedChanged;
            }

            /// <summary>
            /// Order matters: store the choice, refresh radio state and picker visibility,
            /// propagate within the week, refresh opening hours, notify the page listener, then
            /// validate. This is async void, so the caller does not wait and the steps after the
            /// await run once UpdateData completes.
            /// </summary>
            private async void OnComingCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                _vacationDate.IsComing = _comingRadioButton.Checked;
                SetDataForIsComing();
                await UpdateData();
                SetupSpecificOpeningHoursLayout();
                _checkedValueChanged?.Invoke();
                Validate();
            }

            private async void OnNotComingCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                // Stores the negation of this button. Unchecking "not coming" therefore sets
                // IsComing to true, and checking it sets false.
                _vacationDate.IsComing = !_notComingRadioButton.Checked;
                SetDataForIsComing();
                await UpdateData();
                SetupSpecificOpeningHoursLayout();
                _checkedValueChanged?.Invoke();
                Validate();
            }

            /// <summary>
            /// Copies the picker value into the model's entry time, then propagates it within the
            /// week before validating.
            /// </summary>
            private async void OnStartDateChanged()
            {
                _vacationDate.EntryTime = _startDateEditor.DateTime;
                await UpdateData();
                Validate();
            }

            /// <summary>
            /// Same sequence as the start picker, applied to the exit time.
            /// </summary>
            private async void OnEndDateChanged()
            {
                _vacationDate.ExitTime = _endDateEditor.DateTime;
                await UpdateData();
                Validate();
            }

            /// <summary>
            /// Links each error view or picker to a named validation property of the given row
            /// model. Results for that property are then shown on that control.
            /// </summary>
            private void SetupValidation(VacationDateRegisterViewModel newModel)
            {
                newModel.ControlValidationManager.SubscribeValidation(_presenceTimesValidationFieldErrorView, nameof(VacationDateRegisterViewModel.ShowPresenceTimesRequiredValidation));
                newModel.ControlValidationManager.SubscribeValidation(_presenceTimesOpeningHoursValidationFieldErrorView, nameof(VacationDateRegisterViewModel.TimesOutsideOpeningHours));
                newModel.ControlValidationManager.SubscribeValidation(_presenceTimesExitBeforeEntryErrorView, nameof(VacationDateRegisterViewModel.ExitTimeIsAfterEntryTime));
                newModel.ControlValidationManager.SubscribeValidation(_startDateEditor, nameof(VacationDateRegisterViewModel.EntryTimeOutsideOpeningHours));
                newModel.ControlValidationManager.SubscribeValidation(_endDateEditor, nameof(VacationDateRegisterViewModel.ExitTimeOutsideOpeningHours));
            }

            /// <summary>
            /// Detaches the controls from the previously bound row model. Without this, an old
            /// row's validation would keep updating this recycled holder. On the first bind there
            /// is no previous model.
            /// </summary>
            private void UnsubscribeOldValidations()
            {
                if (_vacationDate != null)
                {
                    _vacationDate.ControlValidationManager.UnsubscribeValidation(_presenceTimesValidationFieldErrorView);
                    _vacationDate.ControlValidationManager.UnsubscribeValidation(_presenceTimesOpeningHoursValidationFieldErrorView);
                    _vacationDate.ControlValidationManager.UnsubscribeValidation(_presenceTimesExitBeforeEntryErrorView);
                    _vacationDate.ControlValidationManager.UnsubscribeValidation(_startDateEditor);
                    _vacationDate.ControlValidationManager.UnsubscribeValidation(_endDateEditor);
                }
            }

            /// <summary>
            /// Constructor used by the Android runtime when it wraps an existing Java object.
            /// </summary>
            public ForcedRegisterVacationContentViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) 
            {
            }

            /// <summary>
            /// Validation moves from the old model to the new one before anything else runs.
            /// _isPresenceTimeRequired must be set before SetDataForIsComing, which reads it to
            /// decide picker visibility.
            /// </summary>
            internal void BindData(IndexPath indexPath, VacationDateRegisterViewModel vacationDate, bool isPresenceTimeRequired, bool isEditMode)
            {
                UnsubscribeOldValidations();
                _indexPath = indexPath;
                _vacationDate = vacationDate;
                SetupValidation(_vacationDate);
                _isPresenceTimeRequired = isPresenceTimeRequired;

                // Pickers are set while their change callbacks are still detached from the
                // previous bind, so these assignments do not write back into the model.
                _startDateEditor.DateTime = _vacationDate.EntryTime;
                _endDateEditor.DateTime = _vacationDate.ExitTime;
                SetDataForIsComing();

                // The whole-week row shows a translated label; day rows show their date string
                // with a capitalized first letter.
                _dateLabel.Text = vacationDate.IsWholeWeekSelection
                    ? "CALENDAR_LABEL_EVENT_WHOLE_WEEK".Translate()
                    : vacationDate.DateString.ToUpperFirstCharacter();

                SetupStyleBasedOnMode(isEditMode);

                _startDateEditor.Gravity = GravityFlags.Right;
                _endDateEditor.Gravity = GravityFlags.Right;

                Validate();

                AddDatePickerLimits();
                SetupSpecificOpeningHoursLayout();
                SetupDatePickerRelations();
                SetupAccessibilityHints();
            }

            /// <summary>
            /// Only whole-week rows get hints that describe the effect on the whole week.
            /// </summary>
            private void SetupAccessibilityHints()
            {
                if (_vacationDate.IsWholeWeekSelection)
                {
                    _comingRadioButton.Hint = "CALENDAR_LABEL_EVENT_SELECT_WHOLE_WEEK_COME_ACCESSIBILITY_HINT".Translate();
                    _notComingRadioButton.Hint = "CALENDAR_LABEL_EVENT_SELECT_WHOLE_WEEK_NOT_COME_ACCESSIBILITY_HINT".Translate();
                    _startDateLabel.Hint = "CALENDAR_LABEL_EVENT_SELECT_TIMES_WHOLE_WEEK_COME_ACCESSIBILITY_HINT".Translate();
                    _endDateLabel.Hint = "CALENDAR_LABEL_EVENT_SELECT_TIMES_WHOLE_WEEK_GO_ACCESSIBILITY_HINT".Translate();
                }
            }

            /// <summary>
            /// On day rows, the start picker must stay below the end picker and the end above the
            /// start, by VacationDateRegisterViewModel.MinuteDifference. Whole-week rows have their
            /// relations cleared, which also removes links left from a day row this holder showed
            /// earlier.
            /// </summary>
            private void SetupDatePickerRelations()
            {
                if (_vacationDate.IsWholeWeekSelection)
                {
                    _startDateEditor.RelatedDatePickerParams = null;
                    _endDateEditor.RelatedDatePickerParams = null;
                }
                else
                {
                    _startDateEditor.RelatedDatePickerParams = new[]
                    {
                        new RelatedDatePickerParams
                        {
                            RelatedDatePicker = _endDateEditor,
                            ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                            MinuteDifference = VacationDateRegisterViewModel.MinuteDifference
                        }
                    };

                    _endDateEditor.RelatedDatePickerParams = new[]
                    {
                        new RelatedDatePickerParams
                        {
                            RelatedDatePicker = _startDateEditor,
                            ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                            MinuteDifference = VacationDateRegisterViewModel.MinuteDifference
                        }
                    };
                }
            }

            /// <summary>
            /// Enables controls by edit mode. It then dims and locks the row if it is read-only or
            /// is a day before today. Whole-week rows are never locked because of their date.
            /// </summary>
            private void SetupStyleBasedOnMode(bool isEditMode)
            {
                _dateLabel.Enabled = isEditMode;
                _startDateEditor.Enabled = isEditMode;
                _endDateEditor.Enabled = isEditMode;
                _comingRadioButton.Enabled = isEditMode;
                _notComingRadioButton.Enabled = isEditMode;

                if (_vacationDate.IsWholeWeekSelection)
                {
                    // Whole-week rows get a different background color behind the radio buttons
                    // than day rows.
                    _radioBtnLayout.SetBackgroundColor(_radioBtnLayout.Context.Resources.GetColor(Resource.Color.grey0, _endDateLabel.Context.Theme));
                }
                else
                {
                    _radioBtnLayout.SetBackgroundColor(_radioBtnLayout.Context.Resources.GetColor(Resource.Color.grey2, _endDateLabel.Context.Theme));
                }
                // Example: a day row dated yesterday in edit mode is dimmed to 0.7 and its radio
                // buttons are disabled, while today's row stays fully enabled.
                if (!isEditMode || (_vacationDate.Date.Date < DateTime.Today && !_vacationDate.IsWholeWeekSelection))
                {
                    _notComingRadioButton.Alpha = 0.7f;
                    _comingRadioButton.Alpha = 0.7f;
                    _endDateLabel.Alpha = 0.7f;
                    _startDateLabel.Alpha = 0.7f;
                    _endDateEditor.Alpha = 0.7f;
                    _startDateEditor.Alpha = 0.7f;
                    _endDateEditor.SetBackgroundColor(_endDateLabel.Context.Resources.GetColor(Resource.Color.grey0, _endDateLabel.Context.Theme));
                    _startDateEditor.SetBackgroundColor(_endDateLabel.Context.Resources.GetColor(Resource.Color.grey0, _endDateLabel.Context.Theme));
                    _notComingRadioButton.Enabled = false;
                    _comingRadioButton.Enabled = false;
                    // A past day row with no answer yet defaults to not coming, so it counts as
                    // answered.
                    if (_vacationDate.Date.Date < DateTime.Today && _vacationDate.IsComing == null && !_vacationDate.IsWholeWeekSelection)
                    {
                        _vacationDate.IsComing = false;
                    }
                }
                else
                {
                    _notComingRadioButton.Alpha = 1f;
                    _comingRadioButton.Alpha = 1f;
                    _endDateLabel.Alpha = 1f;
                    _startDateLabel.Alpha = 1f;
                    _endDateEditor.Alpha = 1f;
                    _startDateEditor.Alpha = 1f;
                    // Restores the normal picker background when a recycled holder moves from a
                    // locked row to an editable one.
                    _endDateEditor.SetBackgroundResource(Resource.Drawable.rounded_white_field_shape);
                    _startDateEditor.SetBackgroundResource(Resource.Drawable.rounded_white_field_shape);
                }
            }


            /// <summary>
            /// With both opening and closing times, the start picker ranges from open to close
            /// minus 15 minutes and the end picker from open plus 15 to close. Example: 07:00–17:00
            /// gives start 07:00–16:45 and end 07:15–17:00, each with matching warning texts.
            /// Without opening hours both pickers span the whole of today.
            /// </summary>
            private void AddDatePickerLimits()
            {
                if (_vacationDate.OpeningHoursDtoForDate != null
                    && _vacationDate.OpeningHoursDtoForDate.OpenTime != null && _vacationDate.OpeningHoursDtoForDate.CloseTime != null)
                {
                    _endDateEditor.MinimumDate = tryParseDate(_vacationDate.OpeningHoursDtoForDate.OpenTime).AddMinutes(15);
                    _endDateEditor.MaximumDate = tryParseDate(_vacationDate.OpeningHoursDtoForDate.CloseTime);
                    _endDateEditor.MaximumDateText = string.Format(VacationDateRegisterViewModel.MAXIMUM_DATE_INVALID_WARNING, _vacationDate.OpeningHoursDtoForDate.CloseTime);
                    _endDateEditor.MinimumDateText = string.Format(VacationDateRegisterViewModel.MINIMUM_DATE_INVALID_WARNING, tryParseDate(_vacationDate.OpeningHoursDtoForDate.OpenTime).AddMinutes(15).ToString("HH:mm"));
                    _startDateEditor.MinimumDate = tryParseDate(_vacationDate.OpeningHoursDtoForDate.OpenTime);
                    _startDateEditor.MaximumDate = tryParseDate(_vacationDate.OpeningHoursDtoForDate.CloseTime).AddMinutes(-15);
                    _startDateEditor.MaximumDateText = string.Format(VacationDateRegisterViewModel.MAXIMUM_DATE_INVALID_WARNING, tryParseDate(_vacationDate.OpeningHoursDtoForDate.CloseTime).AddMinutes(-15).ToString("HH:mm"));
                    _startDateEditor.MinimumDateText = string.Format(VacationDateRegisterViewModel.MINIMUM_DATE_INVALID_WARNING, _vacationDate.OpeningHoursDtoForDate.OpenTime);
                }
                else
                {
                    _startDateEditor.MinimumDate = DateUtils.GetStartOfDate(DateTime.Now);
                    _startDateEditor.MaximumDate = DateUtils.GetEndOfDate(DateTime.Now);

                    _endDateEditor.MinimumDate = DateUtils.GetStartOfDate(DateTime.Now);
                    _endDateEditor.MaximumDate = DateUtils.GetEndOfDate(DateTime.Now);
                }
            }

            /// <summary>
            /// DateTime.TryParse on a time-only string gives today's date at that time. Input that
            /// cannot be parsed leaves the default DateTime, which is replaced by the end of today.
            /// Example: "07:00" becomes today 07:00, and "abc" becomes end of today.
            /// </summary>
            private DateTime tryParseDate(string parseString)
            {
                var parsedTime = new DateTime();
                DateTime.TryParse(parseString, out parsedTime);
                if (parsedTime == new DateTime())
                {
                    parsedTime = DateUtils.GetEndOfDate(DateTime.Now);
                }
                return parsedTime;
            }

            /// <summary>
            /// Callbacks are detached while the radio buttons are set, so the programmatic Checked
            /// changes do not re-enter the change handlers. They are attached again at the end.
            /// </summary>
            private void SetDataForIsComing()
            {
                UnRegisterCallbacks();

                if (_vacationDate.IsComing.HasValue)
                {
                    bool isComing = _vacationDate.IsComing.Value;
                    _comingRadioButton.Checked = isComing;
                    _notComingRadioButton.Checked = !isComing;
                    // Pickers appear only for a row marked as coming when the page requires
                    // presence times.
                    _isComingPickerLayout.Visibility = (isComing && _isPresenceTimeRequired) ? ViewStates.Visible : ViewStates.Gone;
                }
                else
                {
                    // An unanswered row shows neither button checked and hides the pickers.
                    _comingRadioButton.Checked = false;
                    _notComingRadioButton.Checked = false;
                    _isComingPickerLayout.Visibility = ViewStates.Gone;
                }
                SetupSpecificOpeningHoursLayout();

                RegisterCallbacks();
            }


            /// <summary>
            /// Does nothing in sections without a whole-week row. A change on the whole-week row is
            /// pushed to every day row, which are then rebound. A change on a day row is synced
            /// into the whole-week row, which is rebound only when the sync reports a change.
            /// </summary>
            async Task UpdateData()
            {
                if (_forcedRegisterVacationViewModel.HasWholeWeekCell(_indexPath.Section))
                {
                    if (_vacationDate.IsWholeWeekSelection)
                    {
                        await _forcedRegisterVacationViewModel.SetAllDayCellsInWeek(_indexPath.Section, _vacationDate);
                        NotifyAdapterToUpdateDayCellsInWeek();
                    }
                    else
                    {
                        // Looks up the row by the stored index path rather than using
                        // _vacationDate.
                        if(_forcedRegisterVacationViewModel.SyncWholeWeekCellWithDateCells(_indexPath.Section, _forcedRegisterVacationViewModel.VacationDateList[_indexPath.Section].VacationDates[_indexPath.Row]))
                        {
                            NotifyAdapterToUpdateWholeWeekCell();
                        }
                    }
                }
            }

            /// <summary>
            /// The opening-hours text is shown only for rows with specific opening hours that are
            /// marked as coming. It is hidden otherwise, including for rows not yet answered.
            /// </summary>
            private void SetupSpecificOpeningHoursLayout()
            {
                if (_vacationDate.HasSpecificOpeningHours)
                {
                    if (_vacationDate.IsComing == true)
                    {
                        _openingHoursText.SetHtmlText(OpeningHoursInPresenceTemplateDomainService.GetHtmlFormattedOpeningHoursString(_vacationDate.OpeningHoursDtoForDate));
                        _openingHoursLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _openingHoursLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _openingHoursLayout.Visibility = ViewStates.Gone;
                }
            }

            /// <summary>
            /// Any result marks the whole row with the error border. An empty array restores the
            /// normal border.
            /// </summary>
            public void IsValid(ValidationPropertyResult[] result)
            {
                if (result.Any())
                {
                    ItemView.SetBackgroundResource(Resource.Drawable.color_white1_5dp_border_error);
                    return;
                }

                ItemView.SetBackgroundResource(Resource.Drawable.color_white1_5dp_border);
            }

            /// <summary>
            /// Runs on the main thread because the validator updates subscribed views. Nothing
            /// waits for it to finish.
            /// </summary>
            private void Validate()
            {
                ThreadingUtils.ExecuteOnMainThread(async () =>
                {
                    await ValidatorManager.Validate(_vacationDate, showInErrorPopup: false, markValidation: true);
                });
            }

            /// <summary>
            /// Rebinds the day rows of this section returned by the view model, on the main thread.
            /// </summary>
            private void NotifyAdapterToUpdateDayCellsInWeek()
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _forcedRegisterVacationAdapter.NotifyItemChanged(_forcedRegisterVacationViewModel.GetIndexPathDayCellsInWeek(_indexPath.Section));
                });
            }

            private void NotifyAdapterToUpdateWholeWeekCell()
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    // Assumes the whole-week row is row 0 of its section.
                    _forcedRegisterVacationAdapter.NotifyItemChanged(new IndexPath[]{new IndexPath(_indexPath.Section, 0)});
                });
            }
        }

        /// <summary>
        /// Section header showing the week's month text on the left and week number text on the
        /// right.
        /// </summary>
        public class ForcedRegisterVacationHeaderViewHolder : RecyclerView.ViewHolder
        {
            public TextView LeftTitleTv;
            public TextView RightTitleTv;
            /// <summary>
            /// Holds the week last bound so code holding the header can read it.
            /// </summary>
            public WeekVacationDate WeekVacationDate;

            public ForcedRegisterVacationHeaderViewHolder(View view) : base(view)
            {
                LeftTitleTv = view.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationHeaderLeftTitleTxt);
                RightTitleTv = view.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationHeaderRightTitleTxt);
            }

            public ForcedRegisterVacationHeaderViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {
            }

            /// <summary>
            /// Each bind replaces both titles, so a recycled header never shows an older week's
            /// text.
            /// </summary>
            internal void BindData(WeekVacationDate weekVacationDate)
            {
                WeekVacationDate = weekVacationDate;
                LeftTitleTv.Text = weekVacationDate.MonthString;
                RightTitleTv.Text = weekVacationDate.WeekNumberString;
            }

        }

        /// <summary>
        /// Read-only row for a day the institution is closed, showing the date and a text built
        /// from the opening-hours entry name.
        /// </summary>
        public class ForcedRegisterVacationCloseDayViewHolder : RecyclerView.ViewHolder
        {
            TextView _dateLabel;
            TextView _closeDayLabel;
            public WeekVacationDate WeekVacationDate;

            public ForcedRegisterVacationCloseDayViewHolder(View view) : base(view)
            {
                _dateLabel = view.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellDateLabel);
                _closeDayLabel = view.FindViewById<TextView>(Resource.Id.ForcedRegisterVacationCellCloseDayLabel);
            }

            public ForcedRegisterVacationCloseDayViewHolder(
                IntPtr javaReference,
                Android.Runtime.JniHandleOwnership transfer
            )
                : base(javaReference, transfer) { }

            /// <summary>
            /// Requires OpeningHoursDtoForDate to be non-null. Binding also marks the day as not
            /// coming, so closed days always count as answered.
            /// </summary>
            internal void BindData(VacationDateRegisterViewModel vacationDate)
            {
                _dateLabel.Text = vacationDate.DateString.ToUpperFirstCharacter();
                _closeDayLabel.Text = string.Format(VacationDateRegisterViewModel.CLOSE_DAY_LABEL_TEXT, vacationDate.OpeningHoursDtoForDate.Name);

                vacationDate.IsComing = false;
            }
        }

    }
}
