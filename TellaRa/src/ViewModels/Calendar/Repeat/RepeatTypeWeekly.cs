/*
 * Holds the weekly repeat choice as seven WeekDayModel entries ordered Monday to Sunday, with
 * SelectedDaysInWeekArray as a bool view that rebuilds them. The API side orders days Sunday
 * first, so GetWeekDaysForApi rotates Sunday to the front, and the List<bool> constructor rotates
 * the first element to the end to convert incoming data back. Both binding methods call the base
 * binding first and then write this mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public class RepeatTypeWeekly : RepeatTypeOccurence
    {
        public static string MONDAY_TEXT => "DATETIME_MONDAY".Translate();
        public static string TUESDAY_TEXT => "DATETIME_TUESDAY".Translate();
        public static string WEDNESDAY_TEXT => "DATETIME_WEDNESDAY".Translate();
        public static string THURSDAY_TEXT => "DATETIME_THURSDAY".Translate();
        public static string FRIDAY_TEXT => "DATETIME_FRIDAY".Translate();
        public static string SATURDAY_TEXT => "DATETIME_SATURDAY".Translate();
        public static string SUNDAY_TEXT => "DATETIME_SUNDAY".Translate();
        /// <summary>
        /// With no date all seven days start unselected; with a date only that date's weekday is
        /// selected.
        /// </summary>
        public RepeatTypeWeekly(DateTime? defaultSelectedDay = null)
        {
            RepeatType = RepeatType.Weekly;
            if (defaultSelectedDay is null)
                SelectedDaysInWeekArray = new bool[7];
            else
                UpdateDefaultWeekdayMask(defaultSelectedDay.Value);
        }

        private void UpdateDefaultWeekdayMask(DateTime defaultSelectedDay)
        {
            var daysInWeek = new bool[7];
            // Example: a Wednesday has DayOfWeek 3, giving (3 - 1 + 7) % 7 = 2, the Wednesday
            // slot; a Sunday (0) gives 6, the last slot.
            daysInWeek[GetWeekDayMaskPosition(defaultSelectedDay.DayOfWeek)] = true;
            SelectedDaysInWeekArray = daysInWeek;
        }

        private static int GetWeekDayMaskPosition(DayOfWeek defaultDayOfWeek)
        {
            // DateTime DayOfWeek Sunday == 0 ... Saturday == 6,
            // but we need Monday == 0 ... Sunday == 6,
            // so we substract 1 and add 7, because c# modulo of negative numbers is not a valid one.
            return ((int)defaultDayOfWeek - 1 + 7) % 7;
        }

        public override void BindTo(GetCalendarResourcesParameters dto)
        {
            // A single occurrence of a series returns before base binding, so the dto gets neither
            // the base repeat fields nor a weekday mask.
            if (IsOneOccurrenceOfSeries)
                return;
            
            base.BindTo(dto);
            dto.WeekdayMask = GetWeekDaysForApi();
        }
        
        public override string OccurenceLimitTitleText => "CALENDAR_CREATE_EVENT_REPEAT_TYPE_WEEKLY_OCCURENCE_LIMIT_TITLE"
            .Translate().ToUpper();

        /// <summary>
        /// Expects Sunday-first input, e.g. [true, false, false, false, false, false, false]
        /// becomes Monday-first with only the last slot, Sunday, selected. An empty list throws at
        /// index 0.
        /// </summary>
        public RepeatTypeWeekly(List<bool> selectedDaysInWeekArray)
        {
            RepeatType = RepeatType.Weekly;
            var initWeekDayArray = selectedDaysInWeekArray.ToList();
            var oldFirst = initWeekDayArray[0];
            initWeekDayArray.RemoveAt(0);
            initWeekDayArray.Add(oldFirst);
            SelectedDaysInWeekArray = initWeekDayArray.ToArray();
        }

        public override void BindDataForCreateEventDto(CreateRepeatingEventRequest dto)
        {
            base.BindDataForCreateEventDto(dto);
            dto.WeekdayMask = GetWeekDaysForApi();
        }

        /// <summary>
        /// Validation requires at least one selected day; a null array counts as none chosen.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_WEEKLY_EVENT_PICK_A_DAY_WARNING")]
        public bool IsAnyWeekDayChosen => SelectedDaysInWeekArray?.Any(x => x) ?? false;

        /// <summary>
        /// Moves the Sunday flag at index 6 to index 0, so [Mon=true, rest false] becomes [false,
        /// true, false, false, false, false, false]. Needs at least seven entries, otherwise index
        /// 6 throws.
        /// </summary>
        public bool[] GetWeekDaysForApi()
        {
            var selected = SelectedDaysInWeekArray.ToList();
            var lastElem = selected[6];
            selected.RemoveAt(6);
            selected.Insert(0, lastElem);
            return selected.ToArray();
        }

        public override string DisplayText => "CALENDAR_TITLE_WEEKLY_EVENT".Translate();

        public List<WeekDayModel> SelectedDaysInWeek { get; private set; }

        public bool[] SelectedDaysInWeekArray
        {
            // Each read builds a new array, so editing the returned array does not change the
            // selection; assign it back to apply changes.
            get => SelectedDaysInWeek.Select(arg => arg.IsSelected).ToArray();
            set => SelectedDaysInWeek = InitiateSelectedDaysInWeek(value.ToList());
        }

        /// <summary>
        /// Index 0 to 5 map to Monday to Saturday through DayOfWeek (index + 1), since DayOfWeek
        /// numbers Monday as 1, and index 6 maps to Sunday (0). Null or empty input yields seven
        /// unselected days in the same order.
        /// </summary>
        private List<WeekDayModel> InitiateSelectedDaysInWeek(List<bool> selectedDaysInWeekArray)
        {
            if (selectedDaysInWeekArray is not null && selectedDaysInWeekArray.Any())
            {
                var index = 0;
                var selectedDaysInWeek = new List<WeekDayModel>();
                foreach (var isEnabled in selectedDaysInWeekArray)
                {
                    var dayOfWeek = index == 6 ? DayOfWeek.Sunday : (DayOfWeek) (index + 1);
                    selectedDaysInWeek.Add(new WeekDayModel(isEnabled, dayOfWeek));
                    index++;
                }

                return selectedDaysInWeek;
            }
            return new List<WeekDayModel>(7)
            {
                new(false, DayOfWeek.Monday),
                new(false, DayOfWeek.Tuesday),
                new(false, DayOfWeek.Wednesday),
                new(false, DayOfWeek.Thursday),
                new(false, DayOfWeek.Friday),
                new(false, DayOfWeek.Saturday),
                new(false, DayOfWeek.Sunday)
            };
        }

        public void UpdateSelectedDaysInWeek(List<WeekDayModel> updatedSelectedDaysInWeek)
        {
            // ToList gives this object its own list, though the WeekDayModel items are still
            // shared with the caller.
            SelectedDaysInWeek = updatedSelectedDaysInWeek.ToList();
        }

        public override object Clone()
        {
            var repeatTypeWeekly = (RepeatTypeWeekly)base.Clone();

            // Copying the flags and assigning them through the setter gives the clone new
            // WeekDayModel objects, so toggling a day on the clone leaves the original's selection
            // unchanged.
            var selectedDaysInWeekArrayClone = new bool[7];
            Array.Copy(SelectedDaysInWeekArray, selectedDaysInWeekArrayClone, SelectedDaysInWeekArray.Length);
            repeatTypeWeekly.SelectedDaysInWeekArray = selectedDaysInWeekArrayClone;

            return repeatTypeWeekly;
        }

        public override bool Equals(object obj)
        {
            if (obj is not RepeatTypeWeekly repeatTypeWeekly) return false;

            // Days are compared only by their IsSelected flags in Monday-to-Sunday order, after
            // the base comparison.
            return base.Equals(repeatTypeWeekly) &&
                   SelectedDaysInWeekArray.SequenceEqual(repeatTypeWeekly.SelectedDaysInWeekArray);
        }
    }

    public class WeekDayModel
    {
        public bool IsSelected { get; set; }
        public DayOfWeek DayOfWeek { get; set; }

        public WeekDayModel(bool isSelected, DayOfWeek dayOfWeek)
        {
            IsSelected = isSelected;
            DayOfWeek = dayOfWeek;
        }

        ~WeekDayModel()
        {
        }
    }

}
