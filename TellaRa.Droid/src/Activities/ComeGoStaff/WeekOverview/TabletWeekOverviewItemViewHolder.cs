/*
 * Binds one row of a tablet week overview: a name and picture cell plus five weekday cells, each
 * with its own arrival, departure, sick and vacation text views. The constructor looks up every
 * view, groups them into parallel lists indexed 0 (Monday) to 4 (Friday), and wires each day's
 * layout click to CellClicked with that index. SetImageAndName stores the click callback and fills
 * the name and picture. SetCellData first resets all five cells, then walks the activities in
 * order so the nth activity fills the nth day. Clicks read whichever activity data the latest
 * SetCellData call stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
    /// <summary>
    /// Row holder for one person's week; the parallel per-kind lists let SetCellData address a
    /// weekday's views by one shared index instead of by named fields.
    /// </summary>
    public class TabletWeekOverviewItemViewHolder : RecyclerView.ViewHolder, IComeGoEmployeeWeekTabletCellInterface
    {
        private TextView _nameTv;
        private TextView _mondayArrivalTv;
        private TextView _mondayDepartureTv;
        private TextView _mondaySickTv;
        private TextView _mondayVacationTv;
        private TextView _tuesdayArrivalTv;
        private TextView _tuesdayDepartureTv;
        private TextView _tuesdaySickTv;
        private TextView _tuesdayVacationTv;
        private TextView _wednesdayArrivalTv;
        private TextView _wednesdayDepartureTv;
        private TextView _wednesdaySickTv;
        private TextView _wednesdayVacationTv;
        private TextView _thursdayArrivalTv;
        private TextView _thursdayDepartureTv;
        private TextView _thursdaySickTv;
        private TextView _thursdayVacationTv;
        private TextView _fridayArrivalTv;
        private TextView _fridayDepartureTv;
        private TextView _fridaySickTv;
        private TextView _fridayVacationTv;

        private LinearLayout _mondayView;
        private LinearLayout _tuesdayView;
        private LinearLayout _wednesdayView;
        private LinearLayout _thursdayView;
        private LinearLayout _fridayView;

        private AulaImageAbbreviation _aulaImageAbbreviationIv;


        private View _itemView;
        /// <summary>
        /// The five lists below are parallel: position i in each refers to the same weekday. The
        /// Create*Collection methods fix the order as Monday to Friday, which matches the indexes
        /// the click handlers pass.
        /// </summary>
        private List<TextView> _arrivalTvCollection;
        private List<TextView> _departureTvCollection;
        private List<TextView> _sickTvCollection;
        private List<TextView> _vacationTvCollection;
        private List<LinearLayout> _viewCollection;
        /// <summary>
        /// Set by SetImageAndName. It receives the parsed date of the clicked day, the whole
        /// activities object and the day index 0 to 4.
        /// </summary>
        private Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> _cellClicked;

        /// <summary>
        /// Data from the most recent SetCellData call. The click handlers read this field when the
        /// click happens, so a recycled holder reports the row it currently shows.
        /// </summary>
        private EmployeeWeekOverviewChildActivitiesDto _activitiesCollection;

        /// <summary>
        /// Starts empty and is replaced on every SetCellData call.
        /// </summary>
        private List<TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays.OpeningHoursDto> _openingHours = new List<TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays.OpeningHoursDto>();

        public TabletWeekOverviewItemViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            // AssignViews must run before the Create*Collection calls, because those copy the
            // current field values into the lists. Swapping the order would fill the lists with
            // nulls.
            AssignViews();
            CreateArrivalCollection();
            CreateDepartureCollection();
            CreateSickCollection();
            CreateVacationCollection();
            CreateViewCollection();

            // Each delegate reads _activitiesCollection at click time, not at construction. Its
            // index equals that day's position in the lists.
            _mondayView.Click += delegate { CellClicked(_activitiesCollection, 0); };
            _tuesdayView.Click += delegate { CellClicked(_activitiesCollection, 1); };
            _wednesdayView.Click += delegate { CellClicked(_activitiesCollection, 2); };
            _thursdayView.Click += delegate { CellClicked(_activitiesCollection, 3); };
            _fridayView.Click += delegate { CellClicked(_activitiesCollection, 4); };
        }

        private void CellClicked(EmployeeWeekOverviewChildActivitiesDto activity, int selectedIndex)
        {
            // The activities must hold an entry at selectedIndex, otherwise the indexing throws.
            // If the date string does not parse, date stays default(DateTime) and the callback
            // still runs with that value.
            DateTime.TryParse(activity.Activities[selectedIndex].Date, out var date);
            _cellClicked?.Invoke(date, activity, selectedIndex);
        }

        public void SetCellData(EmployeeWeekOverviewChildActivitiesDto Activities, List<TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays.OpeningHoursDto> openingHours)
        {
            // Position in Activities.Activities, used as the weekday index. The first activity
            // fills Monday's views, the second Tuesday's, and so on. With a sixth activity,
            // indexing the five-element lists would throw.
            int count = 0;

            _activitiesCollection = Activities;
            _openingHours = openingHours;

            // Holders are recycled, so every view first returns to visible with the plain grey
            // background. Otherwise a Gone state or darker background left by an earlier row would
            // carry over.
            for (int i = 0; i < _arrivalTvCollection.Count; i++)
            {
                _arrivalTvCollection[i].Visibility = ViewStates.Visible;
                _departureTvCollection[i].Visibility = ViewStates.Visible;
                _vacationTvCollection[i].Visibility = ViewStates.Visible;
                _sickTvCollection[i].Visibility = ViewStates.Visible;
                _viewCollection[i].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.CalendarGreyBackground, ItemView.Context.Theme));
            }

            foreach (var activity in Activities.Activities)
            {
                // The parse ignores case, so "present" and "PRESENT" map to the same value. A
                // string that matches no member throws ArgumentException.
                var presenceType = (ComeGoEmployeeWeekOverviewPresenceTypeEnum)Enum.Parse(typeof(ComeGoEmployeeWeekOverviewPresenceTypeEnum), activity.Type, true);



                switch (presenceType)
                {
                    case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Present:
                        {
                            _sickTvCollection[count].Visibility = ViewStates.Gone;
                            _vacationTvCollection[count].Visibility = ViewStates.Gone;

                            // Arrival is hidden when there is no start time or its tense is
                            // notSpecified. The null-conditional guards a missing presenceDetails.
                            if (activity.presenceDetails?.StartTime == null || activity.presenceDetails.StartTime.Tense == ComGoEmployeeWeekOverviewTenseEnum.notSpecified)
                            {
                                _arrivalTvCollection[count].Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // Only the present tense picks the present label; every other
                                // specified tense picks the past one. Example: Timestamp "08:15"
                                // with a past tense gives "08:15", three spaces, then
                                // ARRIVE_PAST_TENSE.
                                string presentOrPast = activity.presenceDetails.StartTime.Tense == ComGoEmployeeWeekOverviewTenseEnum.present ? ComeGoEmployeeWeekChildCellBaseViewModel.ARRIVE_PRESENT_TENSE : ComeGoEmployeeWeekChildCellBaseViewModel.ARRIVE_PAST_TENSE;

                                _arrivalTvCollection[count].Text = $"{activity.presenceDetails.StartTime.Timestamp}   {presentOrPast}";

                            }

                            // Same rule as arrival, applied to EndTime.
                            if (activity.presenceDetails?.EndTime == null || activity.presenceDetails.EndTime.Tense == ComGoEmployeeWeekOverviewTenseEnum.notSpecified)
                            {
                                _departureTvCollection[count].Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                string presentOrPast = activity.presenceDetails.EndTime.Tense == ComGoEmployeeWeekOverviewTenseEnum.present ? ComeGoEmployeeWeekChildCellBaseViewModel.DEPARTURE_PRESENT_TENSE : ComeGoEmployeeWeekChildCellBaseViewModel.DEPARTURE_PAST_TENSE;

                                // A specified tense with a null Timestamp shows
                                // DEPARTURE_NO_CHECK_OUT instead of a time.
                                _departureTvCollection[count].Text = activity.presenceDetails.EndTime.Timestamp != null ? $"{activity.presenceDetails.EndTime.Timestamp}   {presentOrPast}" : ComeGoEmployeeWeekChildCellBaseViewModel.DEPARTURE_NO_CHECK_OUT;
                            }

                            // If the date does not parse, parsedDate stays DateTime.MinValue.
                            // ShouldGreyFont then treats it as past and greys the text.
                            DateTime.TryParse(activity.Date, out var parsedDate);
                            ShouldGreyFont(_arrivalTvCollection[count], parsedDate);
                            ShouldGreyFont(_departureTvCollection[count], parsedDate);


                            // Only present days get the closed-day background. The date matches
                            // when DateUtils.CompareDates returns 0 for an opening-hours entry of
                            // type ClosedDay.
                            if (openingHours.Any(dto => dto.Type == OpeningHoursType.ClosedDay && DateUtils.CompareDates(dto.Date, parsedDate) == 0))
                            {
                                _viewCollection[count].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.CalendarWeekendOnlyGreyBackground, ItemView.Context.Theme));
                            }
                            
                            break;
                        }
                    // Sick days show only the sick label and always get the darker background,
                    // whatever the opening hours say.
                    case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Sick:
                        {
                            _arrivalTvCollection[count].Visibility = ViewStates.Gone;
                            _departureTvCollection[count].Visibility = ViewStates.Gone;
                            _vacationTvCollection[count].Visibility = ViewStates.Gone;
                            _sickTvCollection[count].Text = PresenceStatusEnumHelpers.ToFriendlyString(PresenceStatusEnum.Sick);

                            _viewCollection[count].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.CalendarWeekendOnlyGreyBackground, ItemView.Context.Theme));

                            DateTime.TryParse(activity.Date, out var parsedDate);
                            ShouldGreyFont(_sickTvCollection[count], parsedDate);
                            
                            break;
                        }
                    // Vacation days show the ReportedAbsence friendly string in the vacation view,
                    // also on the darker background.
                    case ComeGoEmployeeWeekOverviewPresenceTypeEnum.Vacation:
                        {
                            _arrivalTvCollection[count].Visibility = ViewStates.Gone;
                            _departureTvCollection[count].Visibility = ViewStates.Gone;
                            _sickTvCollection[count].Visibility = ViewStates.Gone;
                            _vacationTvCollection[count].Text = PresenceStatusEnumHelpers.ToFriendlyString(PresenceStatusEnum.ReportedAbsence);

                            _viewCollection[count].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.CalendarWeekendOnlyGreyBackground, ItemView.Context.Theme));
                            
                            DateTime.TryParse(activity.Date, out var parsedDate);
                            ShouldGreyFont(_vacationTvCollection[count], parsedDate);
                            
                            break;
                        }
                    // Any other parsed type hides all four text views, leaving an empty cell on
                    // the plain grey background set by the reset loop.
                    default:
                        _arrivalTvCollection[count].Visibility = ViewStates.Gone;
                        _departureTvCollection[count].Visibility = ViewStates.Gone;
                        _sickTvCollection[count].Visibility = ViewStates.Gone;
                        _vacationTvCollection[count].Visibility = ViewStates.Gone;
                        break;
                }
                count++;
            }
        }

        /// <summary>
        /// Stores the callback that all five day clicks use. The full nameString is shown, and the
        /// part equal to name is made bold. The picture is set only when one is given. Before
        /// display, its InitialColorType is changed on the passed object itself.
        /// </summary>
        public async void SetImageAndName(ImageViewModel profilePicture, string name, string meta, string nameString, Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> cellClicked)
        {
            _cellClicked = cellClicked;
            _nameTv.Text = nameString;
            AndroidHtmlUtils.BoldSubStrings(_nameTv, name);

            if (profilePicture != null)
            {
                profilePicture.InitialColorType = ImageViewModel.InitialColorTypeEnum.MediumBaseBackground;
                _aulaImageAbbreviationIv.SetProfileImageOrInitials(profilePicture, false);
            }
        }

        /// <summary>
        /// Each weekday has its own resource ids for the four text views and the clickable layout.
        /// The picture view is set to the Small style once, here.
        /// </summary>
        private void AssignViews()
        {
            _aulaImageAbbreviationIv = _itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.ComeGoEmployeeWeekChildTablet_imageAbbreviationIv);
            _aulaImageAbbreviationIv.Style = TellaRa.Views.ImageAbbreviation.ProfilePictureStyle.Small;

            _nameTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_ChildNameTv);

            _mondayArrivalTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceMondayTv);
            _mondayDepartureTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStateMondayTv);
            _mondaySickTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStatusMondaySickTv);
            _mondayVacationTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceMondayVactionTv);
            _mondayView = _itemView.FindViewById<LinearLayout>(Resource.Id.ComeGoEmployeeWeekChildTablet_MondayView);

            _tuesdayArrivalTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceTuesdayTv);
            _tuesdayDepartureTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStateTuesdayTv);
            _tuesdaySickTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStatusTuesdaySickTv);
            _tuesdayVacationTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceTuesdayVactionTv);
            _tuesdayView = _itemView.FindViewById<LinearLayout>(Resource.Id.ComeGoEmployeeWeekChildTablet_TuesdayView);

            _wednesdayArrivalTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceWednesdayTv);
            _wednesdayDepartureTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStateWednesdayTv);
            _wednesdaySickTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStatusWednesdaySickTv);
            _wednesdayVacationTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceWednesdayVactionTv);
            _wednesdayView = _itemView.FindViewById<LinearLayout>(Resource.Id.ComeGoEmployeeWeekChildTablet_WednesdayView);

            _thursdayArrivalTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceThursdayTv);
            _thursdayDepartureTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStateThursdayTv);
            _thursdaySickTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStatusThursdaySickTv);
            _thursdayVacationTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceThursdayVactionTv);
            _thursdayView = _itemView.FindViewById<LinearLayout>(Resource.Id.ComeGoEmployeeWeekChildTablet_ThursdayView);

            _fridayArrivalTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceFridayTv);
            _fridayDepartureTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStateFridayTv);
            _fridaySickTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_PresenceStatusFridaySickTv);
            _fridayVacationTv = _itemView.FindViewById<TextView>(Resource.Id.ComeGoEmployeeWeekChildTablet_presenceFridayVactionTv);
            _fridayView = _itemView.FindViewById<LinearLayout>(Resource.Id.ComeGoEmployeeWeekChildTablet_FridayView);
        }

        /// <summary>
        /// The order added here decides which index each day's background uses in SetCellData.
        /// </summary>
        private void CreateViewCollection()
        {
            _viewCollection = new List<LinearLayout>();
            _viewCollection.Add(_mondayView);
            _viewCollection.Add(_tuesdayView);
            _viewCollection.Add(_wednesdayView);
            _viewCollection.Add(_thursdayView);
            _viewCollection.Add(_fridayView);
        }

        private void CreateArrivalCollection()
        {
            _arrivalTvCollection = new List<TextView>();
            _arrivalTvCollection.Add(_mondayArrivalTv);
            _arrivalTvCollection.Add(_tuesdayArrivalTv);
            _arrivalTvCollection.Add(_wednesdayArrivalTv);
            _arrivalTvCollection.Add(_thursdayArrivalTv);
            _arrivalTvCollection.Add(_fridayArrivalTv);
        }

        private void CreateDepartureCollection()
        {
            _departureTvCollection = new List<TextView>();
            _departureTvCollection.Add(_mondayDepartureTv);
            _departureTvCollection.Add(_tuesdayDepartureTv);
            _departureTvCollection.Add(_wednesdayDepartureTv);
            _departureTvCollection.Add(_thursdayDepartureTv);
            _departureTvCollection.Add(_fridayDepartureTv);
        }

        private void CreateSickCollection()
        {
            _sickTvCollection = new List<TextView>();
            _sickTvCollection.Add(_mondaySickTv);
            _sickTvCollection.Add(_tuesdaySickTv);
            _sickTvCollection.Add(_wednesdaySickTv);
            _sickTvCollection.Add(_thursdaySickTv);
            _sickTvCollection.Add(_fridaySickTv);
        }

        private void CreateVacationCollection()
        {
            _vacationTvCollection = new List<TextView>();
            _vacationTvCollection.Add(_mondayVacationTv);
            _vacationTvCollection.Add(_tuesdayVacationTv);
            _vacationTvCollection.Add(_wednesdayVacationTv);
            _vacationTvCollection.Add(_thursdayVacationTv);
            _vacationTvCollection.Add(_fridayVacationTv);
        }

        public void SetPresenceDayMetaData(List<WeekOverviewPresenceDaysDto> PresenceDays, List<TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays.OpeningHoursDto> openingHours)
        {
        }

        public void SetTextAndColors(DateTime date)
        {
        }

        /// <summary>
        /// Compares calendar dates only, ignoring the time of day. Any date before today in local
        /// time gets ColorLightGrey, and today or later gets ComeGoBlack. Example: if today is the
        /// 10th, a date on the 9th at 23:59 is grey, and one on the 10th at 00:01 is black.
        /// </summary>
        private void ShouldGreyFont(TextView textView, DateTime date)
        {
            textView.SetTextColor(
                date.Date < DateTime.Now.Date
                    ? ItemView.Context.Resources.GetColor(Resource.Color.ColorLightGrey, ItemView.Context.Theme)
                    : ItemView.Context.Resources.GetColor(Resource.Color.ComeGoBlack, ItemView.Context.Theme));
        }

        public void SetPresenceLabelClickAction(Action<DateTime> specificDate)
        {
        }
    }
}
