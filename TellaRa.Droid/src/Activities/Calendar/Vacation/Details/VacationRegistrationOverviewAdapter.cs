/*
 * Feeds a sectioned RecyclerView with one header per week and one cell per vacation day, both read
 * from Data. Each cell's date is checked against the ClosedDays ranges. A closed day shows its
 * name through the day's ClosedDayText format and hides the arrow. Other days show their overview
 * text. A tapped cell's holder reports its stored IndexPath, and the adapter maps it back to the
 * matching day before raising OnVacationClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.Vacation;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    public class VacationRegistrationOverviewAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Raised with the day behind the tapped cell; while null, taps do nothing.
        /// </summary>
        public Action<VacationDayViewModel> OnVacationClicked;
        /// <summary>
        /// Date ranges checked against each cell's date; null counts as no closed days.
        /// </summary>
        public List<ClosedDaysDTO> ClosedDays;

        public VacationRegistrationOverviewAdapter() : base()
        {
        }

        /// <summary>
        /// Each element is one section: ShownWeekText feeds its header and VacationDays its rows.
        /// It starts empty, so both counts are zero until data is assigned.
        /// </summary>
        public EmployeeVacationWeekDetailsViewModel[] Data = Array.Empty<EmployeeVacationWeekDetailsViewModel>();
        public override int SectionCount() => Data.Length;

        public override int ItemsInSectionCount(int section) => Data[section].VacationDays.Count;
        /// <summary>
        /// The IndexPath comes from the holder's last bind, so it points at the row currently shown
        /// in that view.
        /// </summary>
        private void OnClick(IndexPath index)
        {
            OnVacationClicked?.Invoke(Data[index.Section].VacationDays[index.Row]);
        }


        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.fragment_my_vacation_during_week_overview_cell, parent, false);
            
            var viewHolder = new VacationRegistrationOverviewItemViewHolder(itemView);
            // Subscribed once per created holder; recycled holders keep this handler.
            viewHolder.OnClick += OnClick;

            return viewHolder;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.fragment_my_vacation_week_section_header, parent, false);

            return new VacationRegistrationOverviewHeaderViewHolder(itemView);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var item = holder as VacationRegistrationOverviewItemViewHolder;
            var vacationDayStats = Data[indexPath.Section].VacationDays[indexPath.Row];

            // If several closed ranges cover the date, only the first match's name is shown.
            List<ClosedDaysDTO> closedDaysForDate = GetInRangeClosedDays(vacationDayStats.Date);

            if (closedDaysForDate.Any())
            {
                item?.SetData(
                    vacationDayStats.ShownDate,
                    string.Format(vacationDayStats.ClosedDayText, closedDaysForDate.First().Name),
                    indexPath);
                // SetData shows the arrow again, so only a closed day's cell hides it.
                item?.HideTheButton();
            }
            else
            {
                item?.SetData(
                    vacationDayStats.ShownDate,
                    vacationDayStats.VacationCellOverviewText,
                    indexPath);
            }
        }

        private List<ClosedDaysDTO> GetInRangeClosedDays(DateTime date)
        {
            // Both ends are inclusive and times are dropped, so a range from 3 to 5 May matches
            // any time on 3, 4 or 5 May. The result is a new list, empty when ClosedDays is null.
            return ClosedDays?.Where(day =>
                DateTime.Compare(day.StartDate.Date, date.Date) <= 0
                && DateTime.Compare(day.EndDate.Date, date.Date) >= 0)
                .ToList() ?? new List<ClosedDaysDTO>();
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            var item = holder as VacationRegistrationOverviewHeaderViewHolder;
            var currentWeek = Data[section];

            item.SetData(currentWeek.ShownWeekText);
        }

    }
}
