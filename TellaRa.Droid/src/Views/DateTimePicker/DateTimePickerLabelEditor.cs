using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.DateTimePicker
{
    /// <summary>
    /// A label that shows a date and/or time. A tap opens the date dialog, then the time dialog, as
    /// the picker type asks. Setting a value formats it by the picker type and moves every related
    /// picker that no longer keeps its constraint with this one.
    /// </summary>
    public class DateTimePickerLabelEditor : TextView, IDateTimePicker, IControlWithValidation
    {
        private DateTime? _dateTime;
        private bool _isAdjustingRelated;
        private bool _isFilledByRelated;
        private IControlWithValidation _additionalValidationLayout;

        public DateTimePickerLabelEditor(Context context) : base(context)
        {
            Click += OnLabelClicked;
        }

        public DateTimePickerLabelEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += OnLabelClicked;
        }

        /// <summary>
        /// The dialogs open on the current value, or now when there is none; the date dialog keeps
        /// to the minimum and maximum date. Cancelling a dialog runs OnCancelSetDateTime.
        /// </summary>
        private void OnLabelClicked(object sender, EventArgs e)
        {
            var current = _dateTime ?? System.DateTime.Now;
            if (PickerType == DateTimePickerType.Time)
            {
                ShowTimeDialog(current);
                return;
            }

            var dateDialog = new DatePickerDialog(Context, (s, args) =>
            {
                var picked = args.Date.Add(current.TimeOfDay);
                if (PickerType.HasFlag(DateTimePickerType.Time))
                {
                    ShowTimeDialog(picked);
                }
                else
                {
                    DateTime = picked;
                }
            }, current.Year, current.Month - 1, current.Day);
            if (MinimumDate > System.DateTime.MinValue)
            {
                dateDialog.DatePicker.MinDate = ToMillis(MinimumDate);
            }
            if (MaximumDate < System.DateTime.MaxValue)
            {
                dateDialog.DatePicker.MaxDate = ToMillis(MaximumDate);
            }
            dateDialog.DatePicker.UpdateDate(current.Year, current.Month - 1, current.Day);
            ShowDialog(dateDialog);
        }

        private void ShowTimeDialog(DateTime date)
        {
            ShowDialog(new TimePickerDialog(Context, (s, args) => DateTime = date.Date.AddHours(args.HourOfDay).AddMinutes(args.Minute),
                date.Hour, date.Minute, true));
        }

        private void ShowDialog(AlertDialog dialog)
        {
            if (!string.IsNullOrEmpty(DialogTitle))
            {
                dialog.SetTitle(DialogTitle);
            }
            dialog.CancelEvent += (s, args) => OnCancelSetDateTime?.Invoke();
            dialog.Show();
        }

        private static long ToMillis(DateTime date) =>
            (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

        public OnCancelSetDateTimeDialogDelegate OnCancelSetDateTime { get; set; }

        public Action RelatedDatePickerEventHandler { get; set; }

        public Action OnDateTimeChanged { get; set; }

        public int? CustomMinuteInterval { get; set; }

        public DateTimePickerType PickerType { get; set; } = DateTimePickerType.DateTime;

        public RelatedDatePickerParams[] RelatedDatePickerParams { get; set; } = Array.Empty<RelatedDatePickerParams>();

        public DateTime MinimumDate { get; set; } = System.DateTime.MinValue;

        public string MinimumDateText { get; set; }

        public DateTime MaximumDate { get; set; } = System.DateTime.MaxValue;

        public string MaximumDateText { get; set; }

        public bool AllowToChangeByRelatedIfEmpty { get; set; } = true;

        public string DialogTitle { get; set; }

        /// <summary>
        /// The time dialog takes the app's own style instead of the system one.
        /// </summary>
        public bool ShouldOverrideStylesForTimePicker { get; set; }

        public DateTime? DateTime
        {
            get => _dateTime;
            set
            {
                // Binding the value a label already shows is no change: listeners that save a
                // change (the daily overview's times) would save it again on every bind.
                var changed = _dateTime != value && !_isFilledByRelated;
                _dateTime = value;
                UpdateText();
                AdjustRelatedPickers();
                if (changed) OnDateTimeChanged?.Invoke();
                RelatedDatePickerEventHandler?.Invoke();
            }
        }

        public void SetTextOnDateTimeChanged(string text)
        {
            Text = text;
        }

        public void UpdateText()
        {
            Text = FormatDateTime(_dateTime, PickerType);
        }

        public void UpdateTextWithCustomString(string text)
        {
            Text = text;
        }

        public static string FormatDateTime(DateTime? dateTime, DateTimePickerType pickerType)
        {
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            if (pickerType.HasFlag(DateTimePickerType.ShortDate))
            {
                return DateUtils.GetShortDate(dateTime, DateUtils.VeryShortDateFormat);
            }

            if (pickerType == DateTimePickerType.Time)
            {
                return DateUtils.GetTime(dateTime);
            }

            if (pickerType == DateTimePickerType.Date)
            {
                return DateUtils.GetShortDate(dateTime);
            }

            return $"{DateUtils.GetShortDate(dateTime)} {DateUtils.GetTime(dateTime)}";
        }

        /// <summary>
        /// The date the related picker must take so that this picker keeps its constraint, or null
        /// when it already does.
        /// </summary>
        public static DateTime? GetRelatedDateToKeepConstraint(DateTime own, DateTime related, RelatedDatePickerConstraint constraint, int minuteDifference)
        {
            var difference = TimeSpan.FromMinutes(minuteDifference);
            switch (constraint)
            {
                case RelatedDatePickerConstraint.Greater:
                    return related > own - difference ? own - difference : null;
                case RelatedDatePickerConstraint.GreaterThanOrEqual:
                    return related > own ? own : null;
                case RelatedDatePickerConstraint.Smaller:
                    return related < own + difference ? own + difference : null;
                case RelatedDatePickerConstraint.SmallerThanOrEqual:
                    return related < own ? own : null;
                default:
                    return null;
            }
        }

        private void AdjustRelatedPickers()
        {
            if (_isAdjustingRelated || !_dateTime.HasValue || RelatedDatePickerParams == null)
            {
                return;
            }

            _isAdjustingRelated = true;
            try
            {
                foreach (var related in RelatedDatePickerParams.Where(p => p?.RelatedDatePicker != null))
                {
                    var picker = related.RelatedDatePicker;
                    if (!picker.DateTime.HasValue && !picker.AllowToChangeByRelatedIfEmpty)
                    {
                        continue;
                    }

                    // An empty related picker takes this value, moved as far as its constraint needs.
                    var current = picker.DateTime ?? _dateTime.Value;
                    var newDate = GetRelatedDateToKeepConstraint(_dateTime.Value, current, related.ConstraintRelatedToDatePicker, related.MinuteDifference)
                        ?? (picker.DateTime.HasValue ? null : current);
                    if (newDate.HasValue)
                    {
                        // An empty picker that takes a related value as its start is not changed
                        // by its user, so its listeners are not told.
                        var label = picker as DateTimePickerLabelEditor;
                        if (label != null) label._isFilledByRelated = !picker.DateTime.HasValue;
                        picker.DateTime = newDate;
                        if (label != null) label._isFilledByRelated = false;
                    }
                }
            }
            finally
            {
                _isAdjustingRelated = false;
            }
        }

        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        /// <summary>
        /// Any result switches the background to the error shape; the results also go to the
        /// validation layout below the picker.
        /// </summary>
        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                SetBackgroundResource(result.Any() ? Resource.Drawable.project_text_field_error_shape : Resource.Drawable.project_text_field_initial_shape);
                _additionalValidationLayout?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
