/*
 * Adapter for the filter-and-sort dropdown list, holding the cell view models it was given. Each
 * bound holder routes taps through CellClicked to the OnItemSelected event. SetSelected marks
 * cells of the given type as selected with the given order and resets every other cell to
 * unselected with None. It changes only the models and does not notify the RecyclerView, so
 * visible rows show the change only after they are bound again.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums;
using FilterAndSortCellViewModel = TellaRa.CustomViews.AulaFilterAndSort.FilterAndSortCellViewModel;

namespace TellaRa.Droid.CustomViews.AulaFilterAndSortView
{
    public class FilterAndSortDropdownAdapter : RecyclerView.Adapter
    {
        private List<FilterAndSortCellViewModel> _cellViewModels;

        /// <summary>
        /// The list is stored by reference, not copied, so SetSelected changes the caller's view
        /// models.
        /// </summary>
        public FilterAndSortDropdownAdapter(Action<FilterAndSortType, SortOrderEnum> onItemSelected, List<FilterAndSortCellViewModel> cellViewModels)
        {
            OnItemSelected = onItemSelected;
            _cellViewModels = cellViewModels;
        }

        public event Action<FilterAndSortType, SortOrderEnum> OnItemSelected;

        /// <summary>
        /// Passes CellClicked rather than a snapshot of the event, so handlers added to
        /// OnItemSelected after binding still receive taps.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((FilterAndSortCellHolder)holder).BindData(_cellViewModels[position], CellClicked);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new FilterAndSortCellHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.filter_and_sort_dropdown_cell, parent, false));
        }

        private void CellClicked(FilterAndSortType filterAndSortType, SortOrderEnum sortOrder)
        {
            OnItemSelected?.Invoke(filterAndSortType, sortOrder);
        }

        public override int ItemCount => _cellViewModels.Count;

        /// <summary>
        /// Example: choosing type X with Descending sets X's cell to selected and Descending, and
        /// every other cell to unselected and None. Returns the same list instance it changed.
        /// </summary>
        public List<FilterAndSortCellViewModel> SetSelected(FilterAndSortType filterAndSortType, SortOrderEnum sortOrder)
        {
            foreach (var cellViewModel in _cellViewModels)
            {
                if (cellViewModel.FilterAndSortType == filterAndSortType)
                {
                    cellViewModel.IsSelected = true;
                    cellViewModel.SortOrder = sortOrder;
                }
                else
                {
                    cellViewModel.IsSelected = false;
                    cellViewModel.SortOrder = SortOrderEnum.None;
                }
            }

            return _cellViewModels;
        }
    }
}
