/*
 * Flattens sections into one RecyclerView list, in which each section takes one header row
 * followed by ItemsInSectionCount cells. Positions are turned into index paths and back by walking
 * the sections from the start on each call, so the cost grows with the number of sections.
 * GetItemViewType records whether each view type belongs to a header. OnCreateViewHolder receives
 * only the type, and uses that record to pick the subclass's header factory or cell factory.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// A list in sections: each section is one header row followed by its cells. Subclasses give
    /// the counts and create and bind headers and cells; this class maps list positions to
    /// sections and index paths. A section whose header holder comes back null gets an empty row.
    /// </summary>
    public abstract class RecycleViewSectionAdapter : RecyclerView.Adapter
    {
        private const int EmptySectionViewType = int.MinValue;
        /// <summary>
        /// Maps each view type returned so far to whether it belonged to a header. A type used for
        /// both headers and cells keeps only the kind seen last, so header and cell types must
        /// differ. The defaults, -1 for headers and 0 for cells, keep them apart.
        /// </summary>
        private readonly Dictionary<int, bool> _viewTypeIsSection = new Dictionary<int, bool>();

        public abstract int SectionCount();

        public abstract int ItemsInSectionCount(int section);

        protected abstract RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType);

        protected abstract RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType);

        protected abstract void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section);

        protected abstract void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath);

        public virtual int GetItemViewTypeForSection(int section) => -1;

        public virtual int GetItemViewTypeForCell(IndexPath position) => 0;

        public override int ItemCount
        {
            get
            {
                var count = 0;
                var sectionCount = SectionCount();
                for (var section = 0; section < sectionCount; section++)
                {
                    // Each section adds its header plus its cells. For example, sections of 2 and
                    // 3 cells give 3 + 4 = 7 rows.
                    count += 1 + ItemsInSectionCount(section);
                }

                return count;
            }
        }

        /// <summary>
        /// The section and row at a list position; the row is -1 for a section's header.
        /// </summary>
        public IndexPath GetIndexPath(int position)
        {
            var sectionCount = SectionCount();
            for (var section = 0; section < sectionCount; section++)
            {
                if (position == 0)
                {
                    return new IndexPath(section, -1);
                }

                // Steps past the header, then tests whether the position falls inside this
                // section's cells. With sections of 2 and 3 cells, position 4 leaves 1 after the
                // first section, then 0 after the second header, giving (1, 0).
                position--;
                var items = ItemsInSectionCount(section);
                if (position < items)
                {
                    return new IndexPath(section, position);
                }

                position -= items;
            }

            // A position beyond the last row gives null.
            return null;
        }

        /// <summary>
        /// The list position of an index path; row -1 is the section's header.
        /// </summary>
        public int GetPosition(IndexPath indexPath)
        {
            var position = 0;
            for (var section = 0; section < indexPath.Section; section++)
            {
                position += 1 + ItemsInSectionCount(section);
            }

            // Adds the header and the row, so row -1 lands on the header itself. With sections of
            // 2 and 3 cells, (1, 0) gives 3 + 1 + 0 = 4 and (1, -1) gives 3.
            return position + 1 + indexPath.Row;
        }

        /// <summary>
        /// Redraws the rows at these index paths.
        /// </summary>
        public void NotifyItemChanged(IndexPath[] indexPaths)
        {
            foreach (var indexPath in indexPaths)
            {
                NotifyItemChanged(GetPosition(indexPath));
            }
        }

        public int GetSectionPosition(int section) => GetPosition(new IndexPath(section, -1));

        public bool IsSectionHeader(int position) => GetIndexPath(position)?.Row == -1;

        public override int GetItemViewType(int position)
        {
            var indexPath = GetIndexPath(position);
            var isSection = indexPath.Row == -1;
            var viewType = isSection ? GetItemViewTypeForSection(indexPath.Section) : GetItemViewTypeForCell(indexPath);
            _viewTypeIsSection[viewType] = isSection;
            return viewType;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A type never seen by GetItemViewType falls through to the cell factory.
            if (_viewTypeIsSection.TryGetValue(viewType, out var isSection) && isSection)
            {
                return OnCreateViewHolderForSection(parent, viewType) ?? new EmptySectionViewHolder(new View(parent.Context));
            }

            return OnCreateViewHolderForCell(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var indexPath = GetIndexPath(position);
            if (indexPath.Row == -1)
            {
                // The empty row given to a section whose header holder was null has nothing to
                // bind.
                if (holder is not EmptySectionViewHolder)
                {
                    OnBindViewHolderForSection(holder, indexPath.Section);
                }

                return;
            }

            OnBindViewHolderForCell(holder, indexPath);
        }

        private class EmptySectionViewHolder : RecyclerView.ViewHolder
        {
            public EmptySectionViewHolder(View itemView) : base(itemView)
            {
                // Full width and zero height, so a section without a header takes up no space.
                itemView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
            }
        }
    }
}
