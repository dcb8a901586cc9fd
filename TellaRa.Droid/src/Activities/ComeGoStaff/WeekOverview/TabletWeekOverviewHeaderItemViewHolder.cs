/*
 * Builds the header row of the tablet week overview: a name column plus one column per weekday,
 * Monday to Friday. Each column holds a day name, a date label and a presence box.
 * SetTextAndColors lays out the dates of the week that contains a given date and highlights today.
 * SetPresenceDayMetaData fills the presence boxes and greys out closed days. A click on a presence
 * box passes that day, combined with the current time of day, to the callback from
 * SetPresenceLabelClickAction; clicks on closed days are ignored. All per-day lists use the same
 * index order, 0 for Monday through 4 for Friday.
 */
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using View = Android.Views.View;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;
using TellaRa.Enums;
using TellaRa.ViewModels;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
    public class TabletWeekOverviewHeaderItemViewHolder : RecyclerView.ViewHolder, IComeGoEmployeeWeekTabletCellInterface
    {
        #region Fields

        private TextView _mondayPresenceTv;
        private TextView _tuesdayPresenceTv;
        private TextView _wednesdayPresenceTv;
        private TextView _thursdayPresenceTv;
        private TextView _fridayPresenceTv;

        private TextView _mondayDateTv;
        private TextView _tuesdayDateTv;
        private TextView _wednesdayDateTv;
        private TextView _thursdayDateTv;
        private TextView _fridayDateTv;

        private TextView _mondayDayTv;
        private TextView _tuesdayDayTv;
        private TextView _wednesdayDayTv;
        private TextView _thursdayDayTv;
        private TextView _fridayDayTv;

        private TextView _nameTv;
        private LinearLayout _nameLl;

        private LinearLayout _mondayLl;
        private LinearLayout _tuesdayLl;
        private LinearLayout _wednesdayLl;
        private LinearLayout _thursdayLl;
        private LinearLayout _fridayLl;

        private LinearLayout _mondayPresenceLl;
        private LinearLayout _tuesdayPresenceLl;
        private LinearLayout _wednesdayPresenceLl;
        private LinearLayout _thursdayPresenceLl;
        private LinearLayout _fridayPresenceLl;

        private RelativeLayout _mondayPresenceRl;
        private RelativeLayout _tuesdayPresenceRl;
        private RelativeLayout _wednesdayPresenceRl;
        private RelativeLayout _thursdayPresenceRl;
        private RelativeLayout _fridayPresenceRl;

        private ImageView _mondayArrowIv;
        private ImageView _tuesdayArrowIv;
        private ImageView _wednesdayArrowIv;
        private ImageView _thursdayArrowIv;
        private ImageView _fridayArrowIv;

        private View _itemView;

        #endregion

        /// <summary>
        /// Built once in the constructor. The two properties below create a new list on each
        /// access, but all three use the same Monday-to-Friday order.
        /// </summary>
        private List<TextView> _presenceTvCollection;
        private List<RelativeLayout> _presenceRelativeLayoutCollection => new List<RelativeLayout>() { _mondayPresenceRl, _tuesdayPresenceRl, _wednesdayPresenceRl, _thursdayPresenceRl, _fridayPresenceRl };
        private List<ImageView> _presenceImageViewCollection => new List<ImageView>() { _mondayArrowIv, _tuesdayArrowIv, _wednesdayArrowIv, _thursdayArrowIv, _fridayArrowIv };

        /// <summary>
        /// Start empty and are replaced by SetPresenceDayMetaData.
        /// </summary>
        private List<WeekOverviewPresenceDaysDto> _presenceDaysCollection = new List<WeekOverviewPresenceDaysDto>();
        private Action<DateTime> _cellClicked;
        
        private List<OpeningHoursDto> _openingHours = new List<OpeningHoursDto>();

        #region Constructors

        public TabletWeekOverviewHeaderItemViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            // AssignViews has to run before CreatePreseneceCollection, which reads the fields it
            // sets.
            AssignViews();
            SetWeekDayNames();
            CreatePreseneceCollection();

            // The index passed here selects the entry in _presenceDaysCollection, so it must match
            // the Monday-first order of the presence data.
            _mondayPresenceLl.Click += (_, _) => PresenceClicked(0);
            _tuesdayPresenceLl.Click += (_, _) => PresenceClicked(1);
            _wednesdayPresenceLl.Click += (_, _) => PresenceClicked(2);
            _thursdayPresenceLl.Click += (_, _) => PresenceClicked(3);
            _fridayPresenceLl.Click += (_, _) => PresenceClicked(4);
        }

        private void PresenceClicked(int index)
        {
            // An unparsable date becomes DateTime.MinValue. The opening-hour lookup compares the
            // full DateTime value including its time, and SingleOrDefault throws if two opening
            // hours match.
            DateTime.TryParse(_presenceDaysCollection[index].Date, out DateTime date);
            
            var openingHour = _openingHours.SingleOrDefault(x => x.Date == date);
            if (openingHour != null && openingHour.Type == OpeningHoursType.ClosedDay)
            {
                return;
            }
            
            // Requires SetPresenceLabelClickAction to have been called first.
            _cellClicked.Invoke(GetDate(date));
        }

        /// <summary>
        /// Adds the current clock time to the given day. For example, the day at midnight with the
        /// clock at 14:35:20 gives that day at 14:35:20. A date that already carries a time gets
        /// the current time added on top of it.
        /// </summary>
        private DateTime GetDate(DateTime date)
        {
            TimeSpan timeNow = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            return date + timeNow;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The days are matched by index to the Monday-to-Friday labels, so at least five entries
        /// are needed. Closed days show the closed text on a disabled background with the arrow
        /// hidden, and other days show the presence counts.
        /// </summary>
        public void SetPresenceDayMetaData(List<WeekOverviewPresenceDaysDto> PresenceDays, List<OpeningHoursDto> openingHours)
        {
            _presenceDaysCollection = PresenceDays;
            _openingHours = openingHours;

            int index = 0;
            // The stored fields are replaced even when PresenceDays is null, and the labels then
            // keep their earlier text.
            if (PresenceDays == null) return;
            foreach (TextView tv in _presenceTvCollection)
            {
                var day = _presenceDaysCollection[index];

                // DateTime.Parse throws on an unreadable date, and SingleOrDefault throws if
                // several opening hours fall on the same day. Only the date part of the opening
                // hour is compared here.
                var openingHour = _openingHours.SingleOrDefault(x => x.Date.Date == DateTime.Parse(day.Date));
                if(openingHour != null && openingHour.Type == OpeningHoursType.ClosedDay) {
                    // CLOSED_DAY_TEXT is filled with the opening hour's name.
                    tv.Text = string.Format(ComeGoEmployeeWeekOverviewViewmodel.CLOSED_DAY_TEXT, openingHour.Name);
                    _presenceRelativeLayoutCollection[index].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.tablet_overview_presence_disabled, ItemView.Context.Theme));
                    _presenceImageViewCollection[index].Visibility = ViewStates.Gone;
                }
                else
                {
                    _presenceRelativeLayoutCollection[index].SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.white, ItemView.Context.Theme));
                    _presenceImageViewCollection[index].Visibility = ViewStates.Visible;
                    tv.Text = GetPresenceString(day);
                }
                index++;
            }
        }

        /// <summary>
        /// Fills the translated template with the children counted for the day, the total number of
        /// children, and a tense word. The future-tense word is used for today or later, and the
        /// current-tense word for earlier days.
        /// </summary>
        private string GetPresenceString(WeekOverviewPresenceDaysDto presenceDaysDto)
        {
            return string.Format(
                "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING".Translate(),
                presenceDaysDto.NumberOfChildren,
                presenceDaysDto.TotalNumberOfChildren,
                DateTime.Parse(presenceDaysDto.Date) >= DateTime.Now.Date ?
                "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING_FUTURE_TENSE".Translate()
                :
                "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING_CURRENT_TENSE".Translate()
                );
        }

        public void SetWeekDayNames()
        {
            // Runs from the constructor, so the day names are set once per holder rather than on
            // each bind.
            _nameTv.Text = "COME_GO_EMPLOYEE_WEEK_OVERVIEW_TABLET_NAME".Translate().ToUpper();
            _mondayDayTv.Text = WeekDay.Monday.ToFriendlyUpperString();
            _tuesdayDayTv.Text = WeekDay.Tuesday.ToFriendlyUpperString();
            _wednesdayDayTv.Text = WeekDay.Wednesday.ToFriendlyUpperString();
            _thursdayDayTv.Text = WeekDay.Thursday.ToFriendlyUpperString();
            _fridayDayTv.Text =WeekDay.Friday.ToFriendlyUpperString();
        }

        /// <summary>
        /// Works out the Monday of the week that contains date. Then, for each weekday, it sets the
        /// date label, the column background and the text colours, and marks today's column.
        /// </summary>
        public void SetTextAndColors(DateTime date)
        {
            DateTime monday = date;
            // Loop day back until monday - date may not equal monday
            while (monday.DayOfWeek != DayOfWeek.Monday) monday = monday.AddDays(-1);

            // With no date argument both calls get DateTime.MinValue, so the name column always
            // takes the not-today colours.
            SetFontHeaderRow(_nameTv);
            SetBackgroundColor(_nameLl);

            SetLabelDate(_mondayDateTv, monday);
            SetBackgroundColor(_mondayLl, monday);
            SetFontHeaderRow(_mondayDayTv, monday);
            SetFontHeaderRow(_mondayDateTv, monday);

            // The variable is reused as a running day cursor, so from here on it holds Tuesday,
            // then Wednesday, and so on.
            monday = monday.AddDays(1);
            SetLabelDate(_tuesdayDateTv, monday);
            SetBackgroundColor(_tuesdayLl, monday);
            SetFontHeaderRow(_tuesdayDayTv, monday);
            SetFontHeaderRow(_tuesdayDateTv, monday);

            monday = monday.AddDays(1);
            SetLabelDate(_wednesdayDateTv, monday);
            SetBackgroundColor(_wednesdayLl, monday);
            SetFontHeaderRow(_wednesdayDayTv, monday);
            SetFontHeaderRow(_wednesdayDateTv, monday);

            monday = monday.AddDays(1);
            SetLabelDate(_thursdayDateTv, monday);
            SetBackgroundColor(_thursdayLl, monday);
            SetFontHeaderRow(_thursdayDayTv, monday);
            SetFontHeaderRow(_thursdayDateTv, monday);

            monday = monday.AddDays(1);
            SetLabelDate(_fridayDateTv, monday);
            SetBackgroundColor(_fridayLl, monday);
            SetFontHeaderRow(_fridayDayTv, monday);
            SetFontHeaderRow(_fridayDateTv, monday);
        }

        /// <summary>
        /// Resolves every child view from the item layout. The names of several wednesday ids
        /// differ in spelling, and they must match the layout resource as written.
        /// </summary>
        private void AssignViews()
        {
            _mondayPresenceTv = _itemView.FindViewById<TextView>(Resource.Id.mondayPresenceTextView);
            _tuesdayPresenceTv = _itemView.FindViewById<TextView>(Resource.Id.tuesdayPresenceTextView);
            _wednesdayPresenceTv = _itemView.FindViewById<TextView>(Resource.Id.wednsdayPresenceTextView);
            _thursdayPresenceTv = _itemView.FindViewById<TextView>(Resource.Id.thursdayPresenceTextView);
            _fridayPresenceTv = _itemView.FindViewById<TextView>(Resource.Id.fridayPresenceTextView);

            _mondayDayTv = _itemView.FindViewById<TextView>(Resource.Id.mondayNameTextView);
            _tuesdayDayTv = _itemView.FindViewById<TextView>(Resource.Id.tuesdayNameTextView);
            _wednesdayDayTv = _itemView.FindViewById<TextView>(Resource.Id.wednsdayNameTextView);
            _thursdayDayTv = _itemView.FindViewById<TextView>(Resource.Id.thursdayNameTextView);
            _fridayDayTv = _itemView.FindViewById<TextView>(Resource.Id.fridayNameTextView);

            _mondayDateTv = _itemView.FindViewById<TextView>(Resource.Id.mondayDateTextView);
            _tuesdayDateTv = _itemView.FindViewById<TextView>(Resource.Id.tuesdayDateTextView);
            _wednesdayDateTv = _itemView.FindViewById<TextView>(Resource.Id.wednsdayDateTextView);
            _thursdayDateTv = _itemView.FindViewById<TextView>(Resource.Id.thursdayDateTextView);
            _fridayDateTv = _itemView.FindViewById<TextView>(Resource.Id.fridayDateTextView);

            _nameLl = _itemView.FindViewById<LinearLayout>(Resource.Id.headerNameContainer);

            _mondayLl = _itemView.FindViewById<LinearLayout>(Resource.Id.mondayLinearLayout);
            _tuesdayLl = _itemView.FindViewById<LinearLayout>(Resource.Id.tuesdayLinearLayout);
            _wednesdayLl = _itemView.FindViewById<LinearLayout>(Resource.Id.wednesdayLinearLayout);
            _thursdayLl = _itemView.FindViewById<LinearLayout>(Resource.Id.thursdayLinearLayout);
            _fridayLl = _itemView.FindViewById<LinearLayout>(Resource.Id.fridayLinearLayout);

            _mondayPresenceLl = _itemView.FindViewById<LinearLayout>(Resource.Id.mondayPresenceLinearLayout);
            _tuesdayPresenceLl = _itemView.FindViewById<LinearLayout>(Resource.Id.tuesdayPresenceLinearLayout);
            _wednesdayPresenceLl = _itemView.FindViewById<LinearLayout>(Resource.Id.wednesdayPresenceLinearLayout);
            _thursdayPresenceLl = _itemView.FindViewById<LinearLayout>(Resource.Id.thursdayPresenceLinearLayout);
            _fridayPresenceLl = _itemView.FindViewById<LinearLayout>(Resource.Id.fridayPresenceLinearLayout);

            _mondayPresenceRl = _itemView.FindViewById<RelativeLayout>(Resource.Id.mondayPresenceRelativeLayout);
            _tuesdayPresenceRl = _itemView.FindViewById<RelativeLayout>(Resource.Id.tuesdayPresenceRelativeLayout);
            _wednesdayPresenceRl = _itemView.FindViewById<RelativeLayout>(Resource.Id.wednesdayPresenceRelativeLayout);
            _thursdayPresenceRl = _itemView.FindViewById<RelativeLayout>(Resource.Id.thursdayPresenceRelativeLayout);
            _fridayPresenceRl = _itemView.FindViewById<RelativeLayout>(Resource.Id.fridayPresenceRelativeLayout);

            _mondayArrowIv = _itemView.FindViewById<ImageView>(Resource.Id.arrowMondayImageView);
            _tuesdayArrowIv = _itemView.FindViewById<ImageView>(Resource.Id.arrowTuesdayImageView);
            _wednesdayArrowIv = _itemView.FindViewById<ImageView>(Resource.Id.arrowWednsdayImageView);
            _thursdayArrowIv = _itemView.FindViewById<ImageView>(Resource.Id.arrowThursdayImageView);
            _fridayArrowIv = _itemView.FindViewById<ImageView>(Resource.Id.arrowFridayImageView);

            _nameTv = _itemView.FindViewById<TextView>(Resource.Id.headerNameTextView);
        }

        private void CreatePreseneceCollection()
        {
            // The add order defines the index used in SetPresenceDayMetaData.
            _presenceTvCollection = new List<TextView>();
            _presenceTvCollection.Add(_mondayPresenceTv);
            _presenceTvCollection.Add(_tuesdayPresenceTv);
            _presenceTvCollection.Add(_wednesdayPresenceTv);
            _presenceTvCollection.Add(_thursdayPresenceTv);
            _presenceTvCollection.Add(_fridayPresenceTv);
        }

        private void SetLabelDate(TextView label, DateTime date)
        {
            // Formats with Danish month names, then uppercases the text, for example "05. JANUAR".
            var danishCulture = new System.Globalization.CultureInfo("da-DK");
            label.Text = date.ToString("dd. MMMM", danishCulture).ToUpper();
        }

        /// <summary>
        /// The default argument is DateTime.MinValue, which never equals today, so callers that
        /// omit it get the normal header colour.
        /// </summary>
        private void SetBackgroundColor(LinearLayout view, DateTime date = new DateTime())
        {
            if (date.Date == DateTime.Now.Date)
                view.SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.tabletCurrentDayColor, ItemView.Context.Theme));
            else
                view.SetBackgroundColor(ItemView.Context.Resources.GetColor(Resource.Color.tablet_overivew_header, ItemView.Context.Theme));
        }

        private void SetFontHeaderRow(TextView textView, DateTime date = new DateTime())
        {
            // The today and other-day colours are swapped compared with SetBackgroundColor:
            // today's text takes the header colour, which stands out on the current-day
            // background.
            if (date.Date == DateTime.Now.Date)
                textView.SetTextColor(ItemView.Context.Resources.GetColor(Resource.Color.tablet_overivew_header, ItemView.Context.Theme));
            else
                textView.SetTextColor(ItemView.Context.Resources.GetColor(Resource.Color.tablet_overivew_red_text, ItemView.Context.Theme));
        }
        
        /// <summary>
        /// Stores the callback used by PresenceClicked; a later call replaces the earlier one.
        /// </summary>
        public void SetPresenceLabelClickAction(Action<DateTime> specificDate)
        {
            _cellClicked = specificDate;
        }
        
        #endregion

        /// <summary>
        /// Has an empty body, so calls through the tablet cell interface do not change this header
        /// row.
        /// </summary>
        public void SetCellData(EmployeeWeekOverviewChildActivitiesDto Activities, List<OpeningHoursDto> openingHours)
        {
        }

        /// <summary>
        /// Has an empty body as well; the header row shows no profile image or name.
        /// </summary>
        public void SetImageAndName(ImageViewModel profilePicture, string name, string meta, string nameString,
            Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> cellClicked)
        {
        }
    }
}
