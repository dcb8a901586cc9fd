/*
 * Turns presence registration data into one view model per sleep interval and exposes each
 * interval's display texts and a delete confirmation. CreateFromListOfChildren flattens each
 * registration's sleep intervals and parses their "HH:mm:ss" start and end strings. It then builds
 * each view model through CreateNew, and an interval whose end does not parse stays open-ended.
 * The formatted strings are derived from the two settable times, so changing SleepFromTime or
 * SleepToTime changes what ContentString shows.
 */
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm
{
    public class ComeGoActivityEditFormSleepingTimeViewModel
    {
        public static ComeGoActivityEditFormSleepingTimeViewModel[] CreateFromListOfChildren(PresenceRegistrationResultModel[] models)
        {
            // More than one registration yields an empty array, so sleep intervals are only listed
            // for a single child.
            if (models.Length > 1)
            {
                return [];
            }
            
            var sleepIntervals= models.SelectMany(x => x.SleepIntervals.Select(si => new
            {
                si.Id,
                si.StartTime,
                si.EndTime
            })).ToArray();
            
            List<ComeGoActivityEditFormSleepingTimeViewModel> result = [];

            foreach (var sleepInterval in sleepIntervals)
            {
                DateTime parsedFromTime;
                DateTime? parsedToTime = null;
                DateTime resultTo;
                
                // The parse result is ignored, so a start that does not match "HH:mm:ss" leaves
                // parsedFromTime at DateTime.MinValue. A match such as "13:05:00" gives the
                // current date at 13:05.
                DateTime.TryParseExact(sleepInterval.StartTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedFromTime);
                if (DateTime.TryParseExact(sleepInterval.EndTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out resultTo))
                {
                    parsedToTime = resultTo;
                }
                
                // Each parsed interval keeps its single id in a one-element array, which matches
                // the array shape CreateNew also receives for intervals added for several children
                // at once.
                result.Add(CreateNew([sleepInterval.Id], parsedFromTime, parsedToTime));
            }
            
            return result.ToArray();
        }
        
        public static ComeGoActivityEditFormSleepingTimeViewModel CreateNew(long[] ids, DateTime fromTime,
            DateTime? toTime)
        {
            return new ComeGoActivityEditFormSleepingTimeViewModel(ids, fromTime, toTime);
        } 
        
        protected ComeGoActivityEditFormSleepingTimeViewModel(long[] ids, DateTime fromTime, DateTime? toTime)
        {
            Ids = ids;
            SleepFromTime = fromTime;
            SleepToTime = toTime;
        }

        public DateTime? SleepToTime { get; set; }
        public DateTime SleepFromTime { get; set; }
        public long[] Ids { get; }

        public string SleepFromTimeString => SleepFromTime.ToString("HH:mm");
        /// <summary>
        /// A missing end shows the translated "SELECT" text instead of a time. With a start of
        /// 13:05 and an end of 14:40, ContentString reads "13:05 - 14:40".
        /// </summary>
        public string SleepToTimeString => SleepToTime == null ? "SELECT".Translate() : SleepToTime.Value.ToString("HH:mm");
        public string ContentString => $"{SleepFromTimeString} - {SleepToTimeString}";
        public string DeleteSleepAccessibility = "COME_GO_EDIT_ACTIVITY_FORM_SLEEP_TIME_DELETE".Translate();
        public string EditSleepAccessibility = "COME_GO_EDIT_ACTIVITY_FORM_SLEEP_TIME_EDIT".Translate();

        public async Task<bool> ShowConfirmDeleteDialog()
        {
            var confirmTexts = new ConfirmBoxTexts("CONFIRMBOX_CONFIRM_DELETE".Translate())
            {
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            };
            // Resolves the dialog service at call time and returns the user's answer as the dialog
            // reports it.
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmTexts);
        }
    }
}
