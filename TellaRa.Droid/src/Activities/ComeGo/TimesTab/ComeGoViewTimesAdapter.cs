/*
 * Shows a child's day schedules in a RecyclerView grouped by week, with a header row per week and
 * a cell row per day. Counts and cell data come from ComeGoChildTableVM, which must be set before
 * the list asks for rows because only SectionCount allows it to be null. Each cell holder gets a
 * reference to the adapter's opening-hours list when it is created. LoadOpeningHours fills that
 * list in place and then refreshes the list. Binding the last week header raises
 * OnLoadMoreDelegate so the owner can add more weeks.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews;
using TellaRa.Droid.CustomViews;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;
using TellaRa.Droid.Utils;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Utils;
using TellaRa.DomainService.ComeGo;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    internal class ComeGoViewTimesAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Set by the owner. It supplies the week headers, the row count and the view model for
        /// each cell.
        /// </summary>
        public ComeGoChildTableViewModel ComeGoChildTableVM;
        public Action<object, PresenceDayScheduleViewModel> OnItemClick { get; set; }
        public Action<PresenceDayScheduleViewModel> OnCloseImgClick { get; set; }
        public string InstitutionCode { get; set; }
        private readonly long _childInstProfileId;
        /// <summary>
        /// The same instance is passed to every DayScheduleViewHolder, so it is changed in place
        /// and never reassigned.
        /// </summary>
        private List<OpeningHoursDto> _openingHours = new List<OpeningHoursDto>();

        public ComeGoViewTimesAdapter(long childInstProfileId)
        {
            _childInstProfileId = childInstProfileId;
        }

        public override int ItemsInSectionCount(int section)
        {
            // Every week has the same number of rows. A row with no data still gets a cell, and
            // its bind is skipped inside DayScheduleViewHolder.
            return ComeGoChildTableVM.RowsInASection;
        }

        public override int SectionCount()
        {
            // Gives zero sections when the view model or its headers are missing, so the list
            // renders empty.
            return ComeGoChildTableVM?.WeekHeaders?.Count ?? 0;
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var cell = (DayScheduleViewHolder)holder;

            var selectedViewModel = ComeGoChildTableVM.GetSelectedViewModel(indexPath.Section, indexPath.Row);
            cell.BindData(_childInstProfileId, selectedViewModel);
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            var viewModel = ComeGoChildTableVM.WeekHeaders[section];
            var sectionHolder = (WeekTitleViewHolder)holder;

            sectionHolder.Week.Text = viewModel.WeekLabel;
            sectionHolder.Month.Text = viewModel.MonthLabel;

            // This fires each time the final header is bound, including rebinds after scrolling or
            // a refresh, so subscribers may receive repeated requests.
            if (section == SectionCount() - 1)
            {
                OnLoadMoreDelegate?.Invoke();
            }
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.comegoviewtimes_day_item_row, parent, false);
            var holder = new DayScheduleViewHolder(view, _openingHours);
            // The handler reads the holder's fields when the click happens, so a recycled holder
            // reports the schedule it currently shows. It forwards only editable days for a
            // profile that has custody or extended access.
            view.Click += (sourceView, e) =>
            {
                if (holder.PresenceDaySchedule.AllowToUpdate && ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_childInstProfileId))
                    OnItemClick?.Invoke(sourceView, holder.DaySchedule);
            };

            // The close icon forwards its click without the editability or access check.
            holder.CloseIv.Click += (sender, e) => { OnCloseImgClick?.Invoke(holder.DaySchedule); };

            return holder;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new WeekTitleViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.comegoviewtimes_week_header_row, parent, false));
        }

        public event Action OnLoadMoreDelegate;

        public async Task LoadOpeningHours(string institutionCode, List<PresenceDayScheduleViewModel> schedules)
        {
            InstitutionCode = institutionCode;
            // The range runs from the start of the earliest ByDate to the end of the latest. With
            // no schedules, both ends fall on today.
            var startOfDate = DateUtils.GetStartOfDate((schedules.OrderBy(s => s.ByDate).ToList().FirstOrDefault()?.ByDate ?? DateTime.Today).Date);
            var endOfDate = DateUtils.GetEndOfDate((schedules.OrderBy(s => s.ByDate).ToList().LastOrDefault()?.ByDate ?? DateTime.Today).Date);
            var openingHours = await ParentsComeGoViewModel.GetOpeningHours(InstitutionCode, startOfDate, endOfDate);
            // New results are appended so that hours from earlier loads stay available. Duplicates
            // are removed below.
            _openingHours.AddRange(openingHours);
            // Keeps one entry per date so overlapping ranges do not repeat a day. This refills the
            // same list instance, so holders made earlier see the result.
            var distinctOpeningHours = _openingHours.DistinctByCustom(oh => oh.Date).ToList();
            _openingHours.Clear();
            _openingHours.AddRange(distinctOpeningHours);

            // This can run after an await, off the UI thread, and adapter notifications must
            // happen on the main thread.
            ThreadingUtils.ExecuteOnMainThread(NotifyDataSetChanged);
        }
    }
}
