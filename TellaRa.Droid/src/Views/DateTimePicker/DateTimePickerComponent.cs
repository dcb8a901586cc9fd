/*
 * Describes a configurable date/time picker with a nullable value, minimum and maximum bounds with
 * display texts, a mode flag, related-picker parameters and change and cancel callbacks.
 */
using System;

#nullable enable
namespace TellaRa.Droid.Views.DateTimePicker
{
    public interface IDateTimePicker
    {
        OnCancelSetDateTimeDialogDelegate? OnCancelSetDateTime { get; set; }

        Action? RelatedDatePickerEventHandler { get; set; }

        Action? OnDateTimeChanged { get; set; }

        int? CustomMinuteInterval { get; set; }

        void SetTextOnDateTimeChanged(string text);

        DateTime? DateTime { get; set; }

        DateTimePickerType PickerType { get; set; }

        RelatedDatePickerParams[] RelatedDatePickerParams { get; set; }

        DateTime MinimumDate { get; set; }

        string MinimumDateText { get; set; }

        DateTime MaximumDate { get; set; }

        string MaximumDateText { get; set; }

        bool AllowToChangeByRelatedIfEmpty { get; set; }

        string DialogTitle { get; set; }
    }

    public delegate void OnCancelSetDateTimeDialogDelegate();

    [Flags]
    public enum DateTimePickerType
    {
        /// <summary>
        /// Combines the Time (1) and Date (2) bits into 3, so a flag test for either bit succeeds
        /// on it, while ShortDate (4) uses its own bit.
        /// </summary>
        DateTime = Date | Time,
        Time = 1,
        Date = 2,
        ShortDate = 4
    }
}
