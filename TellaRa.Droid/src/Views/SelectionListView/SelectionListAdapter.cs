/*
 * A RecyclerView section adapter that shows grouped ISelection items and keeps at most one of them
 * selected. SelectionData holds the groups. Section count, rows per section and every bind index
 * into it by section and row. Cell clicks are only forwarded through OnItemClickEvent, and the
 * owner decides whether to call OnItemClick, which changes the selection and redraws. With exactly
 * one group, no section header is created or bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Views.SelectionListView
{
    class SelectionListAdapter : RecycleViewSectionAdapter
    {
        readonly Context _context;
        public List<SelectionTableDataGroup<ISelection>> SelectionData = new List<SelectionTableDataGroup<ISelection>>();
        public event Action<ISelection> OnItemClickEvent;

        public SelectionListAdapter(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// For example, with A selected and C clicked, A is cleared and C is marked. The clicked
        /// item is marked even if it is not in SelectionData. NotifyDataSetChanged redraws every
        /// row.
        /// </summary>
        public void OnItemClick(ISelection selection)
        {
            foreach (var selectedItem in SelectionData.SelectMany(x => x).Where(x => x.IsSelected))
                selectedItem.IsSelected = false;

            selection.IsSelected = true;
            NotifyDataSetChanged();
        }

        public override int SectionCount() => SelectionData.Count;

        public override int ItemsInSectionCount(int section) => SelectionData[section].Count;

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.selection_cell_item,
                parent, false);
            AulaSelectionViewHolder vh = new AulaSelectionViewHolder(itemView);
            // vh.Entity is read when the click happens, so a recycled holder reports the item it
            // is bound to at that moment.
            itemView.Click += (sender, e) =>
            {
                OnItemClickEvent?.Invoke(vh.Entity);
            };
            return vh;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            // With a single group, no header view is created and null is returned. The section
            // bind below skips the same case.
            if (SelectionData.Count == 1)
            {
                return null;
            }

            var headerView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.simple_list_item_section_header,
                parent, false);
            return new AulaSelectionHeaderViewHolder(headerView);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var selectionViewHolder = holder as AulaSelectionViewHolder;
            // Holders of any other type are left unbound.
            if (selectionViewHolder == null)
                return;
            var item = SelectionData[indexPath.Section][indexPath.Row];
            selectionViewHolder.UpdateData(item);
            selectionViewHolder.ItemView.ContentDescription = item.AccessibilityText;
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            if (SelectionData.Count == 1)
            {
                return;
            }

            var headerVewHolder = holder as AulaSelectionHeaderViewHolder;
            headerVewHolder.UpdateText(SelectionData[section].Name);
        }
    }
}
