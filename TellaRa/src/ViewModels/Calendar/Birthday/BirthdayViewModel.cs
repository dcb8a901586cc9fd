/*
 * Wraps one birthday event for display, projecting the birth date into the year being shown and
 * deriving titles and group text from it. GetRelationsOfEvents links the birthday back to the
 * signed-in profile's matching children or institutions to get their images.
 */
using TellaRa.Models.Calendar;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Calendar.Birthday
{
    public class BirthdayViewModel
    {
        public BirthdayViewModel()
        {
        }

        public BirthdayViewModel(BirthdayEventDto birthday)
        {
            InstitutionProfileId = birthday.InstitutionProfileId;
            InstitutionCode = birthday.InstitutionCode;
            Birthday = birthday.Birthday;
            Name = birthday.Name;
            MainGroupName = birthday.MainGroupName;
        }

        public long InstitutionProfileId { get; set; }

        public DateTime Birthday { get; set; }

        public string Name { get; set; }

        public string InstitutionCode { get; set; }

        public string MainGroupName { get; set; }

        /// <summary>
        /// In December a January birthday is placed in next year, because the shown week can cross
        /// New Year. For example, on 20 December a 3 January birthday gives 3 January of next year;
        /// otherwise the current year is used.
        /// </summary>
        public DateTime BirthdayOfThisYear => BirthdayInYear(DateTime.Now.Month == 12 && Birthday.Month == 1
            ? DateTime.Now.Year + 1
            : DateTime.Now.Year);

        /// <summary>
        /// A 29 February birthday falls on 28 February in non-leap years, because building 29
        /// February in such a year would throw.
        /// </summary>
        private DateTime BirthdayInYear(int year) => Birthday.Month == 2 && Birthday.Day == 29 && !DateTime.IsLeapYear(year)
            ? new DateTime(year, 2, 28)
            : new DateTime(year, Birthday.Month, Birthday.Day);
        public string PortraitCalendarTitle => Name + " " + "CALENDAR_EVENT_BIRTHDAY_MESSAGE".Translate();
        public string LandscapeCalendarTitle => Name ?? "";
        /// <summary>
        /// Uses the portrait title, which adds the birthday message, when the projected day of
        /// month equals today's day of month; otherwise it uses just the name.
        /// </summary>
        public string BirthdayText => BirthdayOfThisYear.Day switch
        {
            var day when day.Equals(DateTime.Now.Day) => PortraitCalendarTitle,
            _ => Name
        };

        public string MainGroupNameTxt => !string.IsNullOrWhiteSpace(MainGroupName)
            ? "(" + MainGroupName + ")"
            : string.Empty;


        public List<ImageViewModel> GetRelationsOfEvents()
        {
            var result = new List<ImageViewModel>();
            var profile = ProfileManager.Instance.Profile;
            // Images are added only when there is more than one child or institution to tell
            // apart. With one, or for other profile types, the list stays empty.
            if (ProfileManager.Instance.IsGuardian() && profile.Children.Count > 1)
            {
                result.AddRange(ProfileManager.Instance.Profile.Children
                    .Where(c => InstitutionProfileId == c.InstProfileId)
                    .Select(c => new ImageViewModel(c)).ToList());
            }
            else if (ProfileManager.Instance.IsEmployee() && profile.Institutions.Count > 1)
            {
                result.AddRange(ProfileManager.Instance.Profile.Institutions
                .Where(i => i.InstitutionCode == InstitutionCode)
                .Select(i => new ImageViewModel(i)).ToList());
            }

            return result;
        }
    }
}
