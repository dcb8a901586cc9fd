/*
 * Holds the values of the sleep interval form and links them to the listed row being edited. A
 * null SleepingTimeIntervalIds marks a new interval. Bind fills the form from an existing row, and
 * FlattenDataToLinkedSleepingTime writes the edited times back to that row.
 */
using System;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime
{ 
    public class SleepingTimeAddNewIntervalModel
    {
        public ComeGoActivityEditFormSleepingTimeViewModel LinkedSleepingTimeViewModel;

        public static string SAVE_NEW_BTN_TITLE => "BUTTON_SAVE".Translate();
        public static string CANCEL_NEW_BTN_TITLE => "CANCEL".Translate();
        public long[] SleepingTimeIntervalIds { get; set; }
        
        [Required]
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        
        public SleepingTimeAddNewIntervalModel()
        {
            ResetData();
        }

        public void ResetData()
        {
            SleepingTimeIntervalIds = null;
            // A fresh form starts at the current local time with no end.
            Start = DateUtils.DkLocalNow;
            End = null;
        }

        public void FlattenDataToLinkedSleepingTime()
        {
            // Requires a prior Bind, since the linked row is otherwise null.
            LinkedSleepingTimeViewModel.SleepFromTime = Start;
            LinkedSleepingTimeViewModel.SleepToTime = End; 
        }

        public void Bind(ComeGoActivityEditFormSleepingTimeViewModel sleepingTime)
        {
            LinkedSleepingTimeViewModel = sleepingTime;
            // Shares the row's id array rather than copying it.
            SleepingTimeIntervalIds = sleepingTime.Ids;
            Start = sleepingTime.SleepFromTime;
            End = sleepingTime.SleepToTime;
        }
        
    }
}
