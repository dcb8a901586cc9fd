/*
 * Provides the view holders for the week headers and day rows of the schedule list. The day holder
 * finds its child views once, then BindData is called again for each position it is recycled to.
 * BindData matches the day's date against the shared opening-hours list. A closed day hides the
 * day content, shows the closing name and blocks editing. Otherwise, when the row is editable and
 * the profile has access, it checks the entry and exit times against the opening hours. It then
 * shows the hours and any warning, and stores the alert state back on the view model.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using TellaRa.DomainService.ComeGo;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    /// <summary>
    /// Shows the week and month labels for one section header.
    /// </summary>
    public class WeekTitleViewHolder : RecyclerView.ViewHolder
    {
        public TextView Month, Week;

        public WeekTitleViewHolder(View itemView) : base(itemView)
        {
            Month = itemView.FindViewById<TextView>(Resource.Id.week_title_month_tv);
            Week = itemView.FindViewById<TextView>(Resource.Id.week_title_week_tv);
        }
    }

    /// <summary>
    /// Shows one day of a child's presence schedule together with its opening-hours status.
    /// </summary>
    public class DayScheduleViewHolder : RecyclerView.ViewHolder
    {
        private TextView _dayOfMonth,
            _timeRange,
            _accompany,
            _spareTimeLabel,
            _spareTimeValue,
            _remark;

        private LinearLayout _spareTimeActivityContainer, _repeatedTemplateContainer;

        private TextView _repeatedTemplateLabel;
        private LinearLayout _container;
        public ImageView CloseIv;
        /// <summary>
        /// Both this field and DaySchedule hold the view model from the latest bind. The adapter
        /// uses this one for its click check and passes DaySchedule to callbacks.
        /// </summary>
        public PresenceDayScheduleViewModel PresenceDaySchedule;
        public PresenceDayScheduleViewModel DaySchedule;
        private ImageView _navigationIcon;
        /// <summary>
        /// Kept by reference rather than copied, so hours the adapter loads later apply on the next
        /// bind. A null argument is replaced by a private empty list that nothing else fills.
        /// </summary>
        private readonly List<OpeningHoursDto> _openingHours;
        private LinearLayout _openingHoursLayout;
        private TextView _openingHoursTextView;
        private LinearLayout _outOfOpeningHoursLayout;
        private TextView _outOfOpeningHoursTextView;
        private LinearLayout _timesDayContentLl;
        private TextView _closedDaysTv;
        /// <summary>
        /// Refreshed on each bind and used for the custody or extended-access check.
        /// </summary>
        private long _childInstProfileId;

        public DayScheduleViewHolder(View itemView, List<OpeningHoursDto> openingHours) : base(itemView)
        {
            _openingHours = openingHours ?? new List<OpeningHoursDto>();
            BindView();
        }

        private void BindView()
        {
            _dayOfMonth = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_label);
            _timeRange = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_times_tv);
            _accompany = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_accompany);
            _spareTimeLabel = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_spare_time_label_tv);
            _spareTimeActivityContainer = ItemView.FindViewById<LinearLayout>(Resource.Id.comegoview_spare_time_activity_container);
            _remark = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_remark);
            _repeatedTemplateContainer = ItemView.FindViewById<LinearLayout>(Resource.Id.repeatedTemplateContainer);
            _repeatedTemplateLabel = ItemView.FindViewById<TextView>(Resource.Id.comegoview_times_day_item_repeating);
            _navigationIcon = ItemView.FindViewById<ImageView>(Resource.Id.navigation_iv);
            CloseIv = ItemView.FindViewById<ImageView>(Resource.Id.delete_template_iv);
            _container = ItemView.FindViewById<LinearLayout>(Resource.Id.comegoview_times_day_item_container);
            _openingHoursLayout = ItemView.FindViewById<LinearLayout>(Resource.Id.opening_hours_layout);
            _openingHoursTextView = ItemView.FindViewById<TextView>(Resource.Id.opening_hours_tv);
            _outOfOpeningHoursLayout = ItemView.FindViewById<LinearLayout>(Resource.Id.out_of_opening_hours_layout);
            _outOfOpeningHoursTextView = ItemView.FindViewById<TextView>(Resource.Id.out_of_opening_hours_tv);
            _timesDayContentLl = ItemView.FindViewById<LinearLayout>(Resource.Id.comegoview_times_day_item_content);
            _closedDaysTv = ItemView.FindViewById<TextView>(Resource.Id.closed_days_tv);

            // Stays disabled until BindData enables it for an editable day.
            _container.Enabled = false;
        }

        private string BuildString(string strToBold, string str)
        {
            // Puts the label in bold before the value. For example, "Remark" and "late" give
            // "<b>Remark</b> late", which FormatHtmlText then renders.
            return $"<b>{strToBold}</b> {str}";
        }

        internal void BindData(long childInstProfileId, PresenceDayScheduleViewModel presenceDaySchedule)
        {
            // On null input the holder keeps showing whatever it was last bound to.
            if (presenceDaySchedule == null) return;
            PresenceDaySchedule = presenceDaySchedule;

            _dayOfMonth.Text = presenceDaySchedule.DayText;
            _childInstProfileId = childInstProfileId;

            _remark.TextFormatted = AndroidHtmlUtils.FormatHtmlText(BuildString(PresenceDayScheduleViewModel.RemarkStaticLabel, presenceDaySchedule.Comment));
            _accompany.TextFormatted = AndroidHtmlUtils.FormatHtmlText(BuildString(presenceDaySchedule.ActivityStatusString, presenceDaySchedule.ActivityStatusSubString));
            _spareTimeLabel.TextFormatted = AndroidHtmlUtils.FormatHtmlText(BuildString(PresenceDayScheduleViewModel.ActivitySpareTimeStaticLabel, presenceDaySchedule.SpareTimeSubStatusString));
            _repeatedTemplateLabel.Text = presenceDaySchedule.ExpiredDateText;
            CloseIv.ContentDescription = PresenceDayScheduleViewModel.ACCESS_DELETE_WEEKLY_BTN;

            DaySchedule = presenceDaySchedule;

            _remark.Visibility = presenceDaySchedule.ShowRemarkForViewing ? ViewStates.Visible : ViewStates.Gone;
            _accompany.Visibility = presenceDaySchedule.ShowActivityStatus ? ViewStates.Visible : ViewStates.Gone;
            _spareTimeActivityContainer.Visibility = presenceDaySchedule.ShowSpareTimeActivityStatus ? ViewStates.Visible : ViewStates.Gone;
            _repeatedTemplateContainer.Visibility = presenceDaySchedule.ShowRepeating ? ViewStates.Visible : ViewStates.Gone;
            // The icon shows only for editable days when the profile has custody or extended
            // access. Its visibility then decides whether the opening-hours check below runs.
            _navigationIcon.Visibility = presenceDaySchedule.AllowToUpdate && ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_childInstProfileId)
                ? ViewStates.Visible
                : ViewStates.Gone;

            // Matches on calendar date only, ignoring the time of day. When no entry matches, the
            // result is null and the day is treated as open.
            var openingHourForDay = _openingHours.FirstOrDefault(t => t.Date.Date == presenceDaySchedule.ByDate.Date);
            // A day counts as closed only when an entry exists and its type is ClosedDay.
            var isClosedDay = openingHourForDay != null && openingHourForDay.Type == OpeningHoursType.ClosedDay;

            _timesDayContentLl.Visibility = isClosedDay ? ViewStates.Gone : ViewStates.Visible;
            _closedDaysTv.Visibility = isClosedDay ? ViewStates.Visible : ViewStates.Gone;
            // The container is enabled and clickable according to AllowToUpdate. A closed day
            // overrides this below.
            _container.Enabled = presenceDaySchedule.AllowToUpdate;
            _container.Clickable = presenceDaySchedule.AllowToUpdate;

            // A closed day hides the navigation icon and disables the container, even when
            // AllowToUpdate is true.
            if (isClosedDay)
            {
                _navigationIcon.Visibility = ViewStates.Gone;
                _closedDaysTv.Text = string.Format(VacationDateRegisterViewModel.CLOSE_DAY_LABEL_TEXT, openingHourForDay.Name);
                _container.Enabled = false;
                _container.Clickable = false;
            }
            else if (_navigationIcon.Visibility == ViewStates.Visible)
            {
                // A missing entry or exit time is passed as its type's default value. The first
                // two results say whether entry or exit falls outside the day's opening hours.
                var (outOfOpeningHoursIn, outOfOpeningHoursOut, entryTimeIsNull) =  
                    OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(openingHourForDay, presenceDaySchedule.EntryTime.GetValueOrDefault(), presenceDaySchedule.ExitTime.GetValueOrDefault());

                // The warning text is written only when a time is out of range. Its layout's
                // visibility is set a few lines below.
                if (outOfOpeningHoursIn || outOfOpeningHoursOut)
                {
                    _outOfOpeningHoursTextView.Text = OpeningHoursInPresenceTemplateDomainService.TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT;
                }


                _openingHoursTextView.SetHtmlText(OpeningHoursInPresenceTemplateDomainService.GetHtmlFormattedOpeningHoursString(openingHourForDay));
                // Whether to show the hours depends on the rendered text, the whole opening-hours
                // list and the date, so the text must be set first.
                _openingHoursLayout.Visibility = OpeningHoursInPresenceTemplateDomainService.ShouldShowOpeningHours(_openingHoursTextView.Text, _openingHours, presenceDaySchedule.ByDate.Date) ? ViewStates.Visible : ViewStates.Gone;
                _outOfOpeningHoursLayout.Visibility = outOfOpeningHoursIn || outOfOpeningHoursOut ? ViewStates.Visible : ViewStates.Gone;
                // The alert flag is stored on the view model, so the row's alert colour follows
                // the opening-hours check.
                presenceDaySchedule.ShowAlertColor = outOfOpeningHoursIn || outOfOpeningHoursOut;
            }
            else
            {
                // Rows that are not editable, or whose profile lacks access, show no opening hours
                // and no warning, and their alert flag is cleared.
                _openingHoursLayout.Visibility = ViewStates.Gone;
                _outOfOpeningHoursLayout.Visibility = ViewStates.Gone;
                presenceDaySchedule.ShowAlertColor = false;
            }

            // The time range is written on every non-null bind, whether the day is closed or open.
            _timeRange.SetHtmlText(presenceDaySchedule.TimeLabel);
        }
    }
}
