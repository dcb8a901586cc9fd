/*
 * Feeds the selection activity's grouped items into a sectioned RecyclerView. Every read of the
 * data goes through the activity's Arguments.Source, so changes to IsSelected followed by
 * NotifyDataSetChanged show up directly. The row layout and view holder depend on
 * ActivateSaveButton: the left-aligned icon layout when a Save button is shown, the checkbox
 * layout otherwise. Section headers are suppressed when there is only one group.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    internal class AulaSelectionAdapter : RecycleViewSectionAdapter
    {
        private AulaSelectionActivity _activity;
        public bool ShouldHaveWhiteBackground = false;

        /// <summary>
        /// Requires SetData to have been called, and the activity's Arguments to be set, before the
        /// base class asks for counts or views.
        /// </summary>
        private List<SelectionTableDataGroup<ISelection>> _source => _activity.Arguments.Source;

        public void SetData(AulaSelectionActivity activity)
        {
            _activity = activity;
        }

        public override int SectionCount() => _source.Count;

        public override int ItemsInSectionCount(int section)
           => _source.Count > section ? _source[section].Count : 0;

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            if(_activity.Arguments.ActivateSaveButton)
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AulaSelectionActivityLeftTextViewItem, parent, false);
                var vh = new AulaSelectionActivityLeftContentViewHolder(itemView);

                // The handler reads vh.Entity when the click happens, not when the holder is
                // created, so recycled holders report the item bound at that moment.
                itemView.Click += (s, e) =>
                {
                    _activity.OnItemClicked(vh.Entity);
                };

                return vh;
            }
            else
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AulaSelectionActivityTextViewItem, parent, false);
                var vh = new AulaSelectionActivityContentViewHolder(itemView, ShouldHaveWhiteBackground);

                itemView.Click += (s, e) =>
                {
                    _activity.OnItemClicked(vh.Entity);
                };

                return vh;
            }
            
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            // With a single group no header holder is created, and OnBindViewHolderForSection
            // returns early for the same case.
            if (_source.Count == 1)
            {
                return null;
            };

            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AulaSelectionActivitySection, parent, false);

            return new AulaSelectionActivityHeaderViewHolder(itemView);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            if(holder is AulaSelectionActivityContentViewHolder viewHolder)
            {
                var selection = _source[indexPath.Section][indexPath.Row];
                viewHolder.SetData(selection);

                viewHolder.ItemView.ContentDescription = selection.Text;
            }
            else if(holder is AulaSelectionActivityLeftContentViewHolder viewLeftHolder)
            {
                var selection = _source[indexPath.Section][indexPath.Row];
                viewLeftHolder.SetData(selection);

                viewLeftHolder.ItemView.ContentDescription = selection.Text;

                var View_Bottom_Divider = viewLeftHolder.ItemView.FindViewById<View>(Resource.Id.View_Bottom_Divider);
                // The bottom divider is hidden on the last row of each section. For a section of 3
                // items, rows 0 and 1 show it and row 2 does not.
                View_Bottom_Divider.Visibility = indexPath.Row == _source[indexPath.Section].Count - 1 ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            if (_source.Count == 1)
                return;

            if (holder is AulaSelectionActivityHeaderViewHolder viewHolder)
                viewHolder.SetData(_source[section]);
        }
    }
}
