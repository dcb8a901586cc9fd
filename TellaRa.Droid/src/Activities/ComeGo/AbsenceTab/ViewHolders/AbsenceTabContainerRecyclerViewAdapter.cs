/*
 * Adapts ComeGoAbsencePageViewModel to the sectioned RecyclerView base adapter. Counts, view types
 * and all bound content come from the view model. Each header and cell is filled by passing its
 * view holder to a view model Get method, and the view model writes the texts through the holder's
 * interface. Headers get negative view types and cells get their AbsenceCellEnum value, and
 * OnCreateViewHolderForCell turns that value back into the matching holder and layout.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders
{
    public class AbsenceTabContainerRecyclerViewAdapter : RecycleViewSectionAdapter
    {
        private readonly ComeGoAbsencePageViewModel _absencePageViewModel;

        public AbsenceTabContainerRecyclerViewAdapter(ComeGoAbsencePageViewModel viewModel)
        {
            _absencePageViewModel = viewModel;
        }

        /// <summary>
        /// Every count is read live from the view model, so RefreshTableView only has to call
        /// NotifyDataSetChanged after the view model's data changes.
        /// </summary>
        public override int SectionCount()
        {
            return _absencePageViewModel.GetSectionCount();
        }

        public override int ItemsInSectionCount(int section)
        {
            return _absencePageViewModel.GetCellCount(section);
        }

        /// <summary>
        /// Section 0 gives -1 and section 3 gives -4, so each header gets its own negative type.
        /// Cell types are AbsenceCellEnum values cast to int.
        /// </summary>
        public override int GetItemViewTypeForSection(int section)
        {
            return -section - 1;
        }

        public override int GetItemViewTypeForCell(IndexPath position)
        {
            // This int comes back as viewType in OnCreateViewHolderForCell and is cast back to the
            // enum there, so both methods must stay in step.
            return (int) _absencePageViewModel.GetCellType(position.Section, position.Row);
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            // Several enum values share a holder class. The bind step therefore looks the cell
            // type up again instead of relying on the holder type alone.
            var cellType = (ComeGoAbsencePageViewModel.AbsenceCellEnum)viewType;
            RecyclerView.ViewHolder viewHolder = null;
            switch (cellType)
            {
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.VacationRegistration:
                    View vacationRequestItemView = LayoutInflater.From(parent.Context).Inflate(
                        Resource.Layout.comego_absence_list_vacation_request_cell, parent, false);
                    viewHolder = new AbsenceVacationRequestCellViewHolder(vacationRequestItemView);
                    break;
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.Vacation:
                    View vacationItemView = LayoutInflater.From(parent.Context).Inflate(
                        Resource.Layout.comego_absence_list_vacation_cell, parent, false);
                    viewHolder = new AbsenceVacationCellViewHolder(vacationItemView);
                    break;
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.VacationButtonSubSection:
                    View vacationHeaderButtonItemView = LayoutInflater.From(parent.Context).Inflate(
                        Resource.Layout.comego_absence_list_vacation_header_button_cell, parent, false);
                    viewHolder = new AbsenceVacationHeaderButtonViewHolder(vacationHeaderButtonItemView);
                    // When no child has custody, the create button row is hidden and given a 0x0
                    // size so it takes no space. OnBindViewHolderForCell sets visibility again,
                    // because a recycled holder can outlive the custody state it was created with.
                    if (_absencePageViewModel.AllChildrenHaveNoCustody())
                    {
                        vacationHeaderButtonItemView.Visibility = ViewStates.Gone;
                        vacationHeaderButtonItemView.LayoutParameters = new RecyclerView.LayoutParams(0, 0);
                    }

                    break;
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.VacationRegistrationSubSection:
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.VacationSubSection:
                    View subHeaderItemView = LayoutInflater.From(parent.Context).Inflate(
                        Resource.Layout.comego_absence_list_child_subheader_cell, parent, false);
                    viewHolder = new AbsenceChildSubHeaderCellViewHolder(subHeaderItemView);
                    break;
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.NoDataVacationRegistrationCell:
                case ComeGoAbsencePageViewModel.AbsenceCellEnum.NoDataVacationCell:
                    View noDataItemView = LayoutInflater.From(parent.Context).Inflate(
                        Resource.Layout.comego_absence_list_no_data_cell, parent, false);
                    viewHolder = new AbsenceNoDataCellViewHolder(noDataItemView);
                    break;
            }

            // An enum value without a case here still gets a no-data holder instead of null. It is
            // then bound through GetNoDataCell with that unmatched cell type.
            return viewHolder ??
                   new AbsenceNoDataCellViewHolder(LayoutInflater.From(parent.Context).Inflate(
                       Resource.Layout.comego_absence_list_no_data_cell, parent, false));
        }

        /// <summary>
        /// viewType is not used; every section header uses one generic header layout, and its text
        /// depends on GetHeaderType.
        /// </summary>
        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(
                Resource.Layout.comego_absence_list_generic_header_cell, parent, false);
            return new AbsenceBaseHeaderViewHolder(itemView);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // Only the subheader and no-data cases use this value; they need it to tell apart the
            // kinds that share a holder.
            ComeGoAbsencePageViewModel.AbsenceCellEnum cellType = _absencePageViewModel.GetCellType(indexPath.Section, indexPath.Row);

            switch (holder)
            {
                case AbsenceVacationCellViewHolder item:
                    // Only the row index goes to the view model, so it must know which section the
                    // vacation and request cells belong to.
                    _absencePageViewModel.GetVacationCell(indexPath.Row, item);
                    break;
                case AbsenceVacationRequestCellViewHolder item:
                    _absencePageViewModel.GetVacationRegistrationCell(indexPath.Row, item);
                    break;
                case AbsenceVacationHeaderButtonViewHolder item:
                    _absencePageViewModel.GetVacationCreateButtonCell(indexPath.Row, item);
                    // Only visibility is reset here. The zero size set at creation stays on the
                    // item view even when the button becomes visible again.
                    item.ItemView.Visibility = _absencePageViewModel.AllChildrenHaveNoCustody()
                        ? ViewStates.Gone
                        : ViewStates.Visible;
                    break;
                case AbsenceChildSubHeaderCellViewHolder item:
                    _absencePageViewModel.GetSubSectionCell(indexPath.Row, cellType, item);
                    break;
                case AbsenceNoDataCellViewHolder item:
                    _absencePageViewModel.GetNoDataCell(indexPath.Row, cellType, item);
                    break;
            }
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            // The header type comes from the section index, and GetBaseHeader uses it to choose
            // the title.
            ComeGoAbsencePageViewModel.AbsenceCellEnum absenceHeaderCellEnum = _absencePageViewModel.GetHeaderType(section);

            if (holder is AbsenceBaseHeaderViewHolder item)
            {
                _absencePageViewModel.GetBaseHeader(absenceHeaderCellEnum, item);
            }
        }
    }
}
