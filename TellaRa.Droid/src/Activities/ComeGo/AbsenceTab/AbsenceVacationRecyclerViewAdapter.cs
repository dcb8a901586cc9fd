/*
 * Lays out a vacation entry as one row per child name followed by a single form cell, all backed
 * by one shared VacationEntryViewModel. In create mode each child row is a switch that writes into
 * the entry's VacationActive list. Otherwise the child rows are fixed regarding labels built from
 * the entry's first child. The form cell edits the start date, end date and remark, writes each
 * change straight into the entry, and can restore the values it saw at its last bind. Mode changes
 * arrive through EditOrCreateModeHasChanged and take effect on the next rebind.
 */
using Android.Content.Res;
using AndroidX.RecyclerView.Widget;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Views.DateTimePicker;
using Android.Text;
using Android.Runtime;
using Android.Graphics;
using System.Linq;


namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    public class AbsenceVacationRecyclerViewAdapter : RecyclerView.Adapter
    {
        private readonly List<string> _childNameList;
        private readonly VacationEntryViewModel _vacationEntries;
        private readonly Android.Content.Res.Resources.Theme _theme;
        private bool _isCreateMode;
        private bool _isEditMode;

        public AbsenceVacationRecyclerViewAdapter(List<string> childNameList, VacationEntryViewModel vacationEntries, Android.Content.Res.Resources.Theme theme, bool isCreateMode, bool isEditMode)
        {
            _childNameList = childNameList;
            _vacationEntries = vacationEntries;
            _theme = theme;
            _isCreateMode = isCreateMode;
            _isEditMode = isEditMode;
        }

        /// <summary>
        /// One extra row holds the form cell. For example, two children give three rows: positions
        /// 0 and 1 are children and position 2 is the form.
        /// </summary>
        public override int ItemCount => _childNameList.Count + 1;

        public override int GetItemViewType(int position)
        {
            // Any position at or past the name count is the form cell (type 1); earlier positions
            // are child rows (type 0).
            if (_childNameList.Count <= position)
            {
                return 1;
            }
            return 0;   
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Child rows are bound only when the holder is a switch cell; a regarding cell fails
            // the as-cast and keeps what its constructor set. VacationActive is indexed by the
            // same position, so it needs at least as many entries as there are names.
            if (_childNameList.Count > position)
            {
                ChildSwitchCellRecyclerViewHolder childSwitchHolder = holder as ChildSwitchCellRecyclerViewHolder;

                childSwitchHolder?.SetData(_childNameList[position], _vacationEntries.VacationActive[position], position, _isCreateMode, _isEditMode);

            }
            else if (holder is ContentCellRecyclerViewHolder)
            {
                ContentCellRecyclerViewHolder contentsHolder = holder as ContentCellRecyclerViewHolder;

                contentsHolder?.SetData(_vacationEntries, _isEditMode);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == 0)
            {
                // Switch cells are built in create mode and regarding cells otherwise. The view
                // type ignores the mode, so holders built earlier can be rebound after a mode
                // change instead of being rebuilt.
                if (_isCreateMode)
                {
                    return new ChildSwitchCellRecyclerViewHolder(LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.activity_absence_vacation_switch_item, parent, attachToRoot: false), _vacationEntries, _theme, _isCreateMode, _isEditMode);
                }
                else
                {
                    return new RegardingCellRecyclerViewHolder(LayoutInflater.From(parent.Context)
                   .Inflate(Resource.Layout.absence_vacation_regarding_list_item, parent, attachToRoot: false), _vacationEntries);
                }
            }
            else
            {
                return new ContentCellRecyclerViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.absence_vacation_cell, parent, attachToRoot: false), _vacationEntries, _isEditMode);
            }
        }

        /// <summary>
        /// Only stores the flags. Holders see them at their next bind, so the caller has to trigger
        /// a rebind.
        /// </summary>
        public void EditOrCreateModeHasChanged(bool isCreateMode, bool isEditMode)
        {
            _isEditMode = isEditMode;
            _isCreateMode = isCreateMode;
        }

    }

    class ChildSwitchCellRecyclerViewHolder : RecyclerView.ViewHolder
    {

        private VacationEntryViewModel _vacationEntries;
        private Switch _statusSwitch;
        private View _bottomLine;
        /// <summary>
        /// The VacationActive slot this switch writes to; updated on every bind.
        /// </summary>
        private int _row;
        private bool _isCreateMode;
        private bool _isEditMode;

        public ChildSwitchCellRecyclerViewHolder(View ChildView, VacationEntryViewModel vacationEntries, Android.Content.Res.Resources.Theme theme, bool isCreateMode, bool isEditMode) : base(ChildView)
        {
            _isCreateMode = isCreateMode;
            _isEditMode = isEditMode;
            _vacationEntries = vacationEntries;
            _statusSwitch = ChildView.FindViewById<Switch>(Resource.Id.childsSwitchSwitch);
            _bottomLine = ChildView.FindViewById<View>(Resource.Id.bottomCellLine);

            SetEditState();

            // Set before the handler is attached, so this initial state is not written into
            // VacationActive.
            _statusSwitch.Checked = true;
            _statusSwitch.CheckedChange += (sender, e) =>
            {
                // _row comes from SetData, which sets it before the switch, so a rebind writes the
                // new row's own state into its own slot.
                _vacationEntries.VacationActive[_row] = _statusSwitch.Checked;
                // Checked shows a green thumb on a blue track, unchecked a red thumb on a pink
                // track; SrcAtop tints only the drawable's own shape.
                var thumbColorResource = e.IsChecked ? Resource.Color.ui_pea_green : Resource.Color.ui_red;
                _statusSwitch.ThumbDrawable.SetColorFilter(ChildView.Resources.GetColor(thumbColorResource, theme), PorterDuff.Mode.SrcAtop);
                var trackColorResource = e.IsChecked ? Resource.Color.ui_blue : Resource.Color.ui_pink;
                _statusSwitch.TrackDrawable.SetColorFilter(ChildView.Resources.GetColor(trackColorResource, theme), PorterDuff.Mode.SrcAtop);
            };
        }

        public void SetData(string name, bool switchState, int row, bool isCreateMode, bool isEditMode)
        {
            _isCreateMode = isCreateMode;
            _isEditMode = isEditMode;
            _row = row;
            // Android raises CheckedChange only when the value actually differs, so VacationActive
            // and the colors are touched only in that case.
            _statusSwitch.Checked = switchState;
            _statusSwitch.Text = name;
            SetEditState();

        }

        private void SetEditState()
        {
            // In create mode the switch is shown and usable only while editing. In any other mode
            // the switch and its divider are hidden, which is what a rebind after leaving create
            // mode does to these rows.
            if (_isCreateMode)
            {
                _statusSwitch.Enabled = _isEditMode;
            }
            else
            {
                _statusSwitch.Visibility = ViewStates.Gone;
                _bottomLine.Visibility = ViewStates.Gone;
            }
        }

    }

    /// <summary>
    /// The form cell; implementing IResetable lets the activity's cancel path revert it.
    /// </summary>
    class ContentCellRecyclerViewHolder : RecyclerView.ViewHolder, IResetable
    {

        private VacationEntryViewModel _vacationEntries;
        private TextView _regardingTextView;
        private TextView _regardingNameTextView;
        private TextView _startTimeTextView;
        private TextView _endTimeTextView;
        private TextView _commentTextView;
        private LinearLayout _regardingList;
        private EditText _commentEditView;
        private DateTimePickerLabelEditor _startTimePicker;
        private DateTimePickerLabelEditor _endTimePicker;
        private bool _isEditMode;
        /// <summary>
        /// Values captured at the last SetData and put back by Reset.
        /// </summary>
        private DateTime _previousStartTimePicker;
        private DateTime _previousEndTimePicker;
        private string _previousRemark;


        public ContentCellRecyclerViewHolder(View ChildView, VacationEntryViewModel vacationEntries, bool isEditMode) : base(ChildView)
        {
            _vacationEntries = vacationEntries;
            _isEditMode = isEditMode;

            _startTimeTextView = ChildView.FindViewById<TextView>(Resource.Id.startTimeStamp);
            _startTimePicker = ChildView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.startTimePicker);
            _endTimeTextView = ChildView.FindViewById<TextView>(Resource.Id.endTimeStamp);
            _endTimePicker = ChildView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.endTimePicker);
            _commentTextView = ChildView.FindViewById<TextView>(Resource.Id.commentLabel);
            _commentEditView = ChildView.FindViewById<EditText>(Resource.Id.commentEditView);

            _startTimeTextView.Text = ParentsVacationComeGoViewModel.TEXT_ABSENCE_FROM;
            _endTimeTextView.Text = ParentsVacationComeGoViewModel.TEXT_ABSENCE_TO;
            _commentTextView.Text = ParentsVacationComeGoViewModel.TEXT_ABSENCE_NOTE_LABEL;
            _commentEditView.Hint = ParentsVacationComeGoViewModel.TEXT_ABSENCE_NOTE_PLACEHOLDER;

            SetupDatePickers();

            _startTimePicker.TextChanged += StartDatePickerTextField_OnDateChanged;
            _endTimePicker.TextChanged += EndDatePickerTextField_OnDateChanged;
            
            _commentEditView.TextChanged += _commentEditView_TextChanged;

            // Initial enabled state only; SetData recomputes it and further limits the start date
            // by CanEditStartDate.
            _startTimePicker.Enabled = _isEditMode;
            _endTimePicker.Enabled = _isEditMode;
            _commentEditView.Enabled = _isEditMode;
        }

        /// <summary>
        /// Each text change writes the remark into the shared entry, so saving needs no separate
        /// read of the field.
        /// </summary>
        private void _commentEditView_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            _vacationEntries.Remark = _commentEditView.Text;
        }

        public void SetData(VacationEntryViewModel vacationEntries, bool isEditMode)
        {
            _isEditMode = isEditMode;
            // Reads the entry captured by the constructor; the adapter passes that same object as
            // the argument.
            _startTimePicker.DateTime = _vacationEntries.StartDate;
            _endTimePicker.DateTime = _vacationEntries.EndDate;
            _commentEditView.Text = _vacationEntries.Remark;
            // The start date is editable only while editing and when the entry's CanEditStartDate
            // is true; the end date and remark depend on edit mode alone.
            _startTimePicker.Enabled = _isEditMode && _vacationEntries.CanEditStartDate == true;
            _endTimePicker.Enabled = _isEditMode;
            _commentEditView.Enabled = _isEditMode;

            SetEnabledStateColors(_startTimePicker, _startTimePicker.Enabled);
            SetEnabledStateColors(_endTimePicker, _isEditMode);
            SetEnabledStateColors(_commentEditView, _isEditMode);

            // Entering edit mode triggers a rebind, so these snapshots hold the pre-edit values
            // that Cancel restores.
            _previousEndTimePicker = _vacationEntries.EndDate;
            _previousStartTimePicker = _vacationEntries.StartDate;
            _previousRemark = _vacationEntries.Remark;
        }

        private void SetEnabledStateColors(View view, bool isEditMode)
        {
            if (isEditMode)
            {
                view.SetBackgroundResource(Resource.Drawable.edit_form_input_gray_to_white_background);
            }
            else
            {
                // Read-only fields get a plain white background, using the start picker's
                // resources and theme for every view.
                view.SetBackgroundColor(_startTimePicker.Resources.GetColor(Resource.Color.ui_white, _startTimePicker.Context.Theme));

            }
        }

        public void SetupDatePickers()
        {
            _startTimePicker.PickerType = DateTimePickerType.Date;
            _endTimePicker.PickerType = DateTimePickerType.Date;

            // Cross-links the two pickers: start is constrained to be smaller than end and end
            // greater than start, with MinuteDifference 5 passed to both.
            _startTimePicker.RelatedDatePickerParams = new[] { new RelatedDatePickerParams { ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller, MinuteDifference = 5, RelatedDatePicker = _endTimePicker } }; ;
            _endTimePicker.RelatedDatePickerParams = new[] { new RelatedDatePickerParams { ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater, MinuteDifference = 5, RelatedDatePicker = _startTimePicker } };

            // Both pickers refuse dates before today, taken as the local date when this holder is
            // built.
            _startTimePicker.MinimumDate = DateTime.Now.Date;
            _endTimePicker.MinimumDate = DateTime.Now.Date;


        }

        private void EndDatePickerTextField_OnDateChanged(object sender, EventArgs e)
        {
            // A cleared picker (null DateTime) stores the current time rather than null.
            _vacationEntries.EndDate = _endTimePicker.DateTime ?? DateTime.Now;
        }

        private void StartDatePickerTextField_OnDateChanged(object sender, EventArgs e)
        {
            _vacationEntries.StartDate = _startTimePicker.DateTime ?? DateTime.Now;
        }

        public void Reset()
        {
            // Restores the entry first, then pushes the same values into the widgets. Setting the
            // remark text raises TextChanged, which writes the same value back.
            _vacationEntries.StartDate = _previousStartTimePicker;
            _vacationEntries.EndDate = _previousEndTimePicker;
            _vacationEntries.Remark = _previousRemark;
            _startTimePicker.DateTime = _vacationEntries.StartDate;
            _endTimePicker.DateTime = _vacationEntries.EndDate;
            _commentEditView.Text = _vacationEntries.Remark;
        }


    }

    /// <summary>
    /// Read-only child row used outside create mode. All of its content is set in the constructor
    /// and never rebound.
    /// </summary>
    class RegardingCellRecyclerViewHolder : RecyclerView.ViewHolder
    {

        private VacationEntryViewModel _vacationEntries;
        private TextView _regardingTextView;
        private TextView _regardingNameTextView;
        private View _bottomLine;

        public RegardingCellRecyclerViewHolder(View ChildView, VacationEntryViewModel vacationEntries) : base(ChildView)
        {
            _vacationEntries = vacationEntries;
            // Uses only the first child id, so ChildIds and the returned names must not be empty.
            // The activity sets ChildIds to the single handed-over child when loading a stored
            // vacation.
            var names = ProfileManager.Instance.GetChildrenNameById(_vacationEntries.ChildIds[0]);

            _bottomLine = ChildView.FindViewById<View>(Resource.Id.regardingBottomCellLine);
            _regardingTextView = ChildView.FindViewById<TextView>(Resource.Id.regardingLabel);
            _regardingNameTextView = ChildView.FindViewById<TextView>(Resource.Id.regardingName);

            _regardingTextView.Text = ParentsVacationComeGoViewModel.TEXT_ABSENCE_REPORT_EDIT_VACATION_REGARDING;
            _regardingNameTextView.Text = names[0];

            // Label and name are joined so a screen reader announces them as one phrase.
            _regardingNameTextView.ContentDescription = _regardingTextView.Text + " " + _regardingNameTextView.Text;
        }


    }

}
