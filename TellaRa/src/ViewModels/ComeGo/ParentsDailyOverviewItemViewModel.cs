/*
 * Wraps one child's daily come-and-go result from the server and turns it into display strings for
 * a parents' overview row. Every property reads the wrapped result on each access and builds its
 * text from translated resource keys, so nothing is cached. Check-in and check-out titles switch
 * to past tense once a time is recorded. The exit section is built from ExitTypeText, ExitWithText
 * and ExitTimeText, which all branch on the activity type. Opening-hours remarks are delegated to
 * ParentsComeGoViewModel using the institution code captured in the constructor.
 */
using System;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ComeGo
{
    public class ParentsDailyOverviewItemViewModel 
    {
        /// <summary>
        /// The server result that every property reads from; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private ParentsDailyOverviewResultModel _dailyOverviwRemoteViewModel;
        /// <summary>
        /// Captured from the institution profile at construction and passed to the opening-hours
        /// lookup in GetOpeningHoursRemarkText.
        /// </summary>
        public string InstitutionCode;
        private OpeningHoursDto _specificOpeningHours = null;

        /// <summary>
        /// These titles are expression-bodied, so each access translates the key again; the label
        /// titles append a colon so they can precede a value.
        /// </summary>
        public static string STATUS_TITLE => "COME_GO_DAILY_OVERVIEW_STATUS".Translate() + ":";
        public static string SLEEP_INTERVAL_TITLE => "COME_GO_DAILY_OVERVIEW_SLEEP_INTERVAL".Translate() + ":";
        public static string SPARE_ACTIVITY_TITLE => "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY".Translate() + ":";
        public static string SPARE_ACTIVITY_COMMENT_TITLE => "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY_COMMENT".Translate() + ":";
        public static string PICK_UP_WITHOUT_PICKUP_RESPONSIBLE => "COME_GO_ACTIVITY_PICK_UP_WITHOUT_PICKUP_RESPONSIBLE".Translate() + ":";
        public static string COMMNENT_TITLE => "PRESENCE_COMMENT".Translate() + ":";
        /// <summary>
        /// Unlike the label titles above, the status and message texts carry no trailing colon.
        /// </summary>
        public static string FIELD_TRIP_STATUS => "COME_GO_STATUS_FIELD_TRIP".Translate();
        public static string SLEEP_STATUS => "COME_GO_STATUS_SLEEPING".Translate();
        private static string CHECK_IN_TITLE => "COME_GO_ACTIVITY_CHECKIN".Translate() + ":";
        private static string CHECK_OUT_TITLE => "COME_GO_ACTIVITY_CHECK_OUT".Translate() + ":";
        private static string CHECKED_IN_TITLE => "COME_GO_ACTIVITY_CHECKIN_PAST_TENSE".Translate() + ":";
        private static string CHECKED_OUT_TITLE => "COME_GO_ACTIVITY_CHECK_OUT_PAST_TENSE".Translate() + ":";
        private static string EXIT_TIME_NOT_SPECIFIED_TEXT => "COME_GO_NOT_FILLED_OUT".Translate();
        public static string TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT => "COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS".Translate();
        public static string OPENING_HOURS_REMARK_BOLD_SUBSTRING_TEXT => "COME_GO_OPENING_HOURS_REMARK_TEXT".Translate();
        public static string OPENING_HOURS_REMARK_TEXT => "COME_GO_OPENING_HOURS_REMARK".Translate();

        public ParentsDailyOverviewItemViewModel(ParentsDailyOverviewResultModel viewModel)
        {
            _dailyOverviwRemoteViewModel = viewModel;
            // The constructor dereferences InstitutionProfile here, so the wrapped result must
            // carry a profile.
            InstitutionCode = viewModel.InstitutionProfile.InstitutionCode;
        }

        #region Properties

        public ImageViewModel ProfilePicture
        {
            get
            {
                // A new ImageViewModel is created on every read, so an instance obtained earlier
                // is never updated by later reads.
                var viewModel = new ImageViewModel();
                var instituteProfile = _dailyOverviwRemoteViewModel.InstitutionProfile;

                // Without a profile, the bare, uninitialized view model is returned instead of
                // null.
                if (instituteProfile==null)
                {
                    return viewModel;
                }

                viewModel.InitUser(
                    instituteProfile.ProfileId,
                    instituteProfile.Role,
                    instituteProfile.Name,
                    instituteProfile.ShortName,
                    instituteProfile.ProfilePicture,
                    instituteProfile.Id
                );
                return viewModel;
            }
        }

        public string CheckInOrCheckedInText
        {
            get
            {
                // Once the server has recorded a check-in time, the label switches to its
                // past-tense form; otherwise it shows the present form.
                if(_dailyOverviwRemoteViewModel.CheckInTime!=null)
                {
                    return CHECKED_IN_TITLE;
                }
                else
                {
                    return CHECK_IN_TITLE;
                }
            }
        }

        public string CheckOutOrCheckedOutText
        {
            get
            {
                if (_dailyOverviwRemoteViewModel.CheckOutTime != null)
                {
                    return CHECKED_OUT_TITLE;
                }
                else
                {
                    return CHECK_OUT_TITLE;
                }
            }
        }

        public PresenceStatusEnum Status
        {   
            get
            {
                    return _dailyOverviwRemoteViewModel.Status;
            }
        }

        public bool ShouldShowTimesOutsideOpeningHoursWarning
        {
            get
            {
                return _dailyOverviwRemoteViewModel.IsPlannedTimesOutsideOpeningHours;
            }
        }     

        /// <summary>
        /// Delegates to the static lookup with this item's institution code; a precalculated list,
        /// when given, is passed through unchanged.
        /// </summary>
        public async Task<string> GetOpeningHoursRemarkText(DateTime date, List<OpeningHoursDto> precalculatedOpeningHours = null)
        {
            return await ParentsComeGoViewModel.GetOpeningHoursRemarkText(InstitutionCode, date, precalculatedOpeningHours);
        }

        public string StatusText
        {
            get
            {
                // A named location takes precedence over the presence status, so a child at a
                // location shows the location name rather than the status text.
                if (_dailyOverviwRemoteViewModel.Location?.Name != null)
                {
                    return _dailyOverviwRemoteViewModel.Location.Name;
                }
                return _dailyOverviwRemoteViewModel.Status.ToFriendlyString();
            }
        }
        public string DisplayChildName
        {
            get
            {
                // Metadata is appended in parentheses when present, e.g. Name "N" and Metadata "M"
                // give "N (M)"; otherwise only the name is returned, with null turned into an
                // empty string.
                if (!string.IsNullOrEmpty(_dailyOverviwRemoteViewModel.InstitutionProfile.Metadata))
                {
                    return _dailyOverviwRemoteViewModel.InstitutionProfile.Name + " (" + _dailyOverviwRemoteViewModel.InstitutionProfile.Metadata + ")";
                }
                return _dailyOverviwRemoteViewModel.InstitutionProfile.Name??"";
            }
        }

        /// <summary>
        /// Returns the exit person followed by a single space, or an empty string when no exit
        /// person is set.
        /// </summary>
        private string _goHomeWith
        {
            get
            {
                if (_dailyOverviwRemoteViewModel.ExitWith != null)
                {
                    return _dailyOverviwRemoteViewModel.ExitWith + " ";
                }

                return "";
            }
        }
        private string _timeAbbreviation
        {
            get
            {
                // With an exit person, the abbreviation keeps its translated casing; without one,
                // its first character is capitalized.
                if (_dailyOverviwRemoteViewModel.ExitWith != null)
                {
                    return "COME_GO_TIME_ABBREVIATION".Translate();
                }
                else
                {
                    return "COME_GO_TIME_ABBREVIATION".Translate().ToUpperFirstCharacter();
                }
            }
        }

        public string CheckInTimeText
        {
            get
            {
                // Produces the capitalized time abbreviation, a space and the formatted check-in
                // time; the result is empty when no check-in has been recorded.
                if (_dailyOverviwRemoteViewModel.CheckInTime != null)
                {
                    return "COME_GO_TIME_ABBREVIATION".Translate().ToUpperFirstCharacter() + " " + DateUtils.GetTime(_dailyOverviwRemoteViewModel.CheckInTime);
                }
                return string.Empty;
            }
        }

        public string CheckOutTimeText
        {
            get
            {
                if (_dailyOverviwRemoteViewModel.CheckOutTime != null)
                {
                    return "COME_GO_TIME_ABBREVIATION".Translate().ToUpperFirstCharacter() + " " + DateUtils.GetTime(_dailyOverviwRemoteViewModel.CheckOutTime);
                }
                return string.Empty;
            }
        }

        public string LocationSymbol
        {
            get
            {
                // Returns an empty string when there is no location or it has no symbol, so
                // callers never get null.
                return _dailyOverviwRemoteViewModel.Location?.Symbol ?? string.Empty;
            }
        }
        public string ExitTypeText
        {
            get
            {
                // ActivityType is nullable; a null value and any type not listed in the switch
                // both fall through to an empty string.
                if (_dailyOverviwRemoteViewModel.ActivityType != null)
                {
                    switch (_dailyOverviwRemoteViewModel.ActivityType)
                    {
                        case ActivityTypeEnum.PICKED_UP_BY:
                            // A pickup with a named person gets the pickup label followed by ": ";
                            // a blank or whitespace-only ExitWith uses the separate
                            // no-responsible-person title instead.
                            if(!string.IsNullOrWhiteSpace(_dailyOverviwRemoteViewModel.ExitWith) == true)
                            {
                                return ActivityTypeEnum.PICKED_UP_BY.ToFriendlyString() + ": ";
                            }
                            else
                            {
                                return PICK_UP_WITHOUT_PICKUP_RESPONSIBLE;
                            }

                        case ActivityTypeEnum.GO_HOME_WITH:
                            return ActivityTypeEnum.GO_HOME_WITH.ToFriendlyString() + ": ";
                        case ActivityTypeEnum.SEND_HOME:
                            return ActivityTypeEnum.SEND_HOME.ToFriendlyString() + ": ";
                        case ActivityTypeEnum.SELF_DECIDER:
                            return ActivityTypeEnum.SELF_DECIDER.ToFriendlyString() + ": ";
                    }
                }
                return string.Empty;
            }
        }

        public string ExitTimeText
        {
            get
            {
                if (_dailyOverviwRemoteViewModel.ActivityType != null)
                {
                    // Only the four exit activity types get a time; SELF_DECIDER switches both
                    // helpers to their self-decider branch.
                    if (_dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.PICKED_UP_BY
                        || _dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.GO_HOME_WITH
                        || _dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.SEND_HOME
                        || _dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.SELF_DECIDER)
                    {
                        // Example: PICKED_UP_BY with ExitWith and an exit time set gives the
                        // abbreviation in its translated casing, a space and the time. With no
                        // exit time, the abbreviation is empty, so the result is a space followed
                        // by the not-filled-out text in parentheses.
                        return GetTimeAbbreviation(_dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.SELF_DECIDER)
                               + " "
                               + GetPickupAndGoHomeWithTimeText(_dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.SELF_DECIDER);
                    }
                }
                return string.Empty;
            }
        }

        public string ExitWithText
        {
            get
            {
                if (_dailyOverviwRemoteViewModel.ActivityType != null)
                {
                    // Only pickup and go-home-with show a person; send-home and self-decider leave
                    // this empty even when ExitWith is set.
                    if (_dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.PICKED_UP_BY
                        || _dailyOverviwRemoteViewModel.ActivityType == ActivityTypeEnum.GO_HOME_WITH)
                    {
                        return _goHomeWith;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Self-deciders always get the capitalized translation of FROM, whatever the exit time;
        /// other types get no abbreviation when the exit time is missing.
        /// </summary>
        private string GetTimeAbbreviation(bool isSelfDecider = false)
        {
            if (isSelfDecider)
            {
                return "FROM".Translate().ToUpperFirstCharacter();
            }

            if (_dailyOverviwRemoteViewModel.ExitTime == null)
            {
                return string.Empty;
            }

            return _timeAbbreviation;
        }

        private string GetPickupAndGoHomeWithTimeText(bool isSelfDecider = false)
        {
            // For self-deciders, the shown range comes from SelfDeciderStartTime and
            // SelfDeciderEndTime, but whether it is shown depends on IsDefaultExitTime and
            // ExitTime.
            if (isSelfDecider)
            {
                // A default exit time counts as not filled out, so the placeholder in parentheses
                // is shown even though a time exists.
                if (_dailyOverviwRemoteViewModel.IsDefaultExitTime || _dailyOverviwRemoteViewModel?.ExitTime == null)
                {
                    return "(" + EXIT_TIME_NOT_SPECIFIED_TEXT + ")";
                }

                if (_dailyOverviwRemoteViewModel.ExitTime == null)
                {
                    return string.Empty;
                }

                return DateUtils.GetTime(_dailyOverviwRemoteViewModel.SelfDeciderStartTime) + " - " + DateUtils.GetTime(_dailyOverviwRemoteViewModel.SelfDeciderEndTime);
            }
            else
            {
                if (_dailyOverviwRemoteViewModel.IsDefaultExitTime || _dailyOverviwRemoteViewModel?.ExitTime == null)
                {
                    return "(" + EXIT_TIME_NOT_SPECIFIED_TEXT + ")";
                }

                if (_dailyOverviwRemoteViewModel.ExitTime == null)
                {
                    return string.Empty;
                }

                // Falls back to an empty string if the time formatter returns null.
                return DateUtils.GetTime(_dailyOverviwRemoteViewModel.ExitTime) ?? "";
            }
        }

        /// <summary>
        /// SleepIntervals must be non-null here; an empty list hides the sleep section.
        /// </summary>
        public bool ShouldShowSleepIntervals => _dailyOverviwRemoteViewModel.SleepIntervals.Any();

        public string SleepIntervalTimeContentString
        {
            get
            {
                // Joins each interval's Interval text with a comma and a space, e.g. two intervals
                // A and B give "A, B".
                return string.Join(", ", _dailyOverviwRemoteViewModel.SleepIntervals.Select(x => x.Interval).ToList());
            }
        }

        /// <summary>
        /// The section shows when either end of the spare-time activity is set, so the time content
        /// may be formatted with one side missing.
        /// </summary>
        public bool ShouldShowSpareActivity => _dailyOverviwRemoteViewModel.SpareTimeActivity?.StartTime != null || _dailyOverviwRemoteViewModel.SpareTimeActivity?.EndTime != null;

        public string SpareActivityTimeContent => DateUtils.GetTime(_dailyOverviwRemoteViewModel.SpareTimeActivity?.StartTime) + " - " + DateUtils.GetTime(_dailyOverviwRemoteViewModel.SpareTimeActivity?.EndTime);
        public string SpareActivityCommentContent => _dailyOverviwRemoteViewModel.SpareTimeActivity?.Comment;

        public string CommentContent
        {
            get
            {
                // Null and empty comments both come back as an empty string.
                if (!string.IsNullOrEmpty(_dailyOverviwRemoteViewModel.Comment))
                {
                    return _dailyOverviwRemoteViewModel.Comment;
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
